using UnityEngine;
using Xunit;

/// <summary>The word sets (_WordSettings), entered from the song list through the example's builders.</summary>
public class WordSetTests
{
	/// <summary>At the word sets from the song list, whose first visit is the first local run.</summary>
	static Host ToWordSets()
	{
		Host host = Run.ToMenu();
		host.Do("click _BtPlay");
		host.Do("wait 1");
		host.Do("click _BtWordSettings");
		host.Do("wait 1");
		Assert.Equal("_WordSettings", EngineHost.LoadedLevel);
		return host;
	}

	static string States()
	{
		return string.Join(",", EngineHost.SceneComponents<WordSetBlock>().ConvertAll(block => block.tag));
	}

	[Fact]
	public void TheFirstRunSelectsTheOneSetOfTheLiteVersion()
	{
		ToWordSets();

		Assert.Equal("2", States());
		Assert.Equal("2", PlayerPrefs.GetString("WordsetBuy0"));
		Assert.Equal("기초 단어", Run.Text("WordsetName"));
		Assert.Equal("0", Run.Text("MainCoin"));
		Assert.Null(GameObject.Find("_BtBuy"));
		Assert.NotNull(GameObject.Find("_BtGetFullVersion"));
	}
}

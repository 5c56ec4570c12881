using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide scene: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A game started by the example's host on a platform, driven by its commands.</summary>
static class Run
{
	public static Host Start(RuntimePlatform platform)
	{
		Host host = new Host(platform);
		host.Start();
		return host;
	}

	/// <summary>Started locally and waited until the start menu shows its buttons.</summary>
	public static Host ToMenu(RuntimePlatform platform = RuntimePlatform.Android)
	{
		Host host = Start(platform);
		host.Do("wait 3");
		return host;
	}

	public static string Text(string szName)
	{
		GameObject gObj = GameObject.Find(szName);
		return gObj == null ? null : gObj.GetComponent<TextMesh>().text;
	}
}

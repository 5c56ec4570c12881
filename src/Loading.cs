/*
 * Each time the loading screen is enabled, sets its LoadingBG child's texture from Resources,
 * chosen by this object's tag. Untagged gets a default image and tags "0" to "2" get one of three
 * backgrounds; any other tag keeps the current texture.
 */
using UnityEngine;

public class Loading : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
     
	
	void OnEnable()
	{	
		if( tag == "Untagged" )
		{
			transform.FindChild( "LoadingBG" ).renderer.material.mainTexture = Resources.Load("_LoadingImg/loading_BG") as Texture;
		}
		
		if( tag == "0" )
		{
			transform.FindChild( "LoadingBG" ).renderer.material.mainTexture = Resources.Load("_BGset/BG_0819") as Texture;
		}

		if( tag == "1" )
		{
			transform.FindChild( "LoadingBG" ).renderer.material.mainTexture = Resources.Load("_BGset/BG_blue") as Texture;
		}

		if( tag == "2" )
		{
			transform.FindChild( "LoadingBG" ).renderer.material.mainTexture = Resources.Load("_BGset/BG_yellow") as Texture;
		}
	}
}

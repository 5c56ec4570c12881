using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The scenes' objects, built when the game loads a level, as Unity loads a scene file: each scene
/// file here holds a method Build_NAME (the level name with spaces as "_") that makes just the
/// objects that the scene's scripts find by name or take through public fields. Art and sounds
/// are plain placeholders.
/// </summary>
public static partial class Scenes
{
	public static void Build(string szLevel)
	{
		MethodInfo method = typeof(Scenes).GetMethod("Build" + szLevel.Replace(' ', '_'), BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
		if (method == null)
		{
			EngineHost.Record("no builder for level " + szLevel);
			return;
		}
		method.Invoke(null, null);
	}

	public static GameObject Make(string szName, float fX, float fY, float fZ, GameObject gObjParent = null)
	{
		GameObject gObj = new GameObject(szName);
		if (gObjParent != null)
			gObj.transform.parent = gObjParent.transform;
		gObj.transform.position = new Vector3(fX, fY, fZ);
		return gObj;
	}

	public static Collider Box(GameObject gObj, float fWidth, float fHeight, float fDepth = 10)
	{
		Collider box = gObj.AddComponent<Collider>();
		box.size = new Vector3(fWidth, fHeight, fDepth);
		return box;
	}

	/// <summary>A button: a collider and a PlaneUI whose atlas cells the tag picks.</summary>
	public static GameObject Button(string szName, float fX, float fY, float fZ, float fWidth, float fHeight, GameObject gObjParent = null)
	{
		GameObject gObj = Make(szName, fX, fY, fZ, gObjParent);
		Box(gObj, fWidth, fHeight);
		PlaneUI plane = gObj.AddComponent<PlaneUI>();
		plane.m_vTexOffset = new Vector2[10];
		plane.m_vDefaultTiling = new Vector2(1, 1);
		plane.m_bThisIsButton = true;
		gObj.tag = "Nor";
		return gObj;
	}

	/// <summary>The five menu buttons along the bottom of the song list, word sets, coin shop and rankings.</summary>
	static void MenuTabs()
	{
		string[] szButtons = { "_BtMainMenu", "_BtPlayList", "_BtWordSettings", "_BtRanking", "_BtRubyShop" };
		for (int i = 0; i < szButtons.Length; i++)
			Button(szButtons[i], -256 + i * 128, -430, 1000, 120, 80);
	}

	/// <summary>The lite version's prompt in front of a list; the tag names its FullVersionIndex key.</summary>
	static void FullVersionPrompt(string szTag)
	{
		GameObject gObjFull = Make("FullVersion", 0, -100, 1000);
		gObjFull.tag = szTag;
		gObjFull.AddComponent<GetFullVersionInUI>();
		Make("_SubAlpha", 0, -100, 1005, gObjFull);
		Button("_BtGetFullVersion", 0, -100, 1000, 400, 120, gObjFull);
		Button("_BtGetFullVersionClose", 230, -20, 990, 60, 60, gObjFull);
	}

	public static TextMesh Text(string szName, float fX, float fY, float fZ, GameObject gObjParent = null)
	{
		return Make(szName, fX, fY, fZ, gObjParent).AddComponent<TextMesh>();
	}

	public static GameObject Camera(string szName, float fX, float fY, float fZ, GameObject gObjParent = null)
	{
		GameObject gObj = Make(szName, fX, fY, fZ, gObjParent);
		gObj.AddComponent<Camera>();
		return gObj;
	}

	public static Texture Tex(string szName)
	{
		Texture tex = new Texture2D(8, 8);
		tex.name = szName;
		return tex;
	}

	public static Texture[] Texes(string szName, int iCount)
	{
		Texture[] array = new Texture[iCount];
		for (int i = 0; i < iCount; i++)
			array[i] = Tex(szName + i);
		return array;
	}

	public static AudioClip Clip(string szName, float fLength = 0.5f)
	{
		return new AudioClip(szName, fLength);
	}

	public static AudioClip[] Clips(string szName, int iCount, float fLength = 0.5f)
	{
		AudioClip[] array = new AudioClip[iCount];
		for (int i = 0; i < iCount; i++)
			array[i] = Clip(szName + i, fLength);
		return array;
	}

	public static Material Mat(string szName)
	{
		Material mat = new Material();
		mat.name = szName;
		return mat;
	}

	/// <summary>Kept out of the scene: only cloned by the scripts.</summary>
	public static GameObject Prefab(GameObject gObj)
	{
		return EngineHost.MakePrefab(gObj);
	}
}

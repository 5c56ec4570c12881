using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The coin shop: the camera with RubyShopCamera, the store object (StoreLib and the billing
	/// plug-in), the frame shared with the word sets, and the pack prefab that the camera clones
	/// three times, 188 apart from y=230, renaming its buy button _BtRubyBuy0..2.
	/// </summary>
	static void Build_RubyShop()
	{
		GameObject gObjCam = Camera("MainCamera", 0, 0, 0);
		gObjCam.AddComponent<XmlReader>();
		RubyShopCamera shop = gObjCam.AddComponent<RubyShopCamera>();
		shop.m_matPrice = Mat("m_matPrice");

		GameObject gObjStore = Make("Store", 0, 0, 0);
		gObjStore.AddComponent<StoreLib>();
		gObjStore.AddComponent<AppBillingSystem>();
		WordSetFrame();

		GameObject gObjPack = Make("RubyBlock", 0, 0, 0);
		Box(gObjPack, 560, 170);
		Text("Get", -120, 20, -10, gObjPack);
		Text("Price", -120, -30, -10, gObjPack);
		Button("_BtRubyBuy", 190, 0, -10, 140, 80, gObjPack);
		shop.m_gObjRubyBlock_Prefab = Prefab(gObjPack);
	}
}

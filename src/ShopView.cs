/*
 * Fills the shop's collection list with the integration's user collections, then has the screen
 * manager show the shop screen.
 */
using UnityEngine;


public class ShopView : MonoBehaviour
{
	public static ShopView instance;
	public ShopList shopList;
	public ShopListCollections shopListCollection;

	void Awake()
	{
		instance = this;
	}

	public void InitShopView()
	{
		var items = Integration.instance.userCollections;
		shopListCollection.SetItems(items);
		ScreenManager.instance.ShowShopView();
	}

}

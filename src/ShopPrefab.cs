/*
 * Binds one pooled row of the shop list to a Shop: Setup takes the entry at the row's placement in
 * the shared list, keeps it as currentShop and shows its name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class ShopPrefab : PooledScrollRectElement<Shop>
{
    public Text shopName;
    public Button shopButton;

    public Shop currentShop;

    /// <summary>
    /// Gets called by a class that derives form PooledScrollRect, once we are getting created.
    /// </summary>
    /// <param name="placement">Index of the element in therelevant list.</param>
    /// <param name="allData">All the data we were passed by a class ihneriting from PooledScrollRect.</param>
    public override void Setup(int placement, List<Shop> allData)
    {
        currentShop = allData[placement];
        shopName.text = currentShop.shopName;
    }
}

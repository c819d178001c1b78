/*
 * Hands a list of collections to the pooled scroll view, whose rows are ShopPrefabCollection
 * elements, and then turns on vertical scrolling.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopListCollections : PooledScrollRect<Collection, ShopPrefabCollection>
{
    /// <summary>
    /// Sets the items so that the ScrollRect knows how many items it has.
    /// </summary>
    /// <param name="items">Items.</param>
    public void SetItems(List<Collection> items)
    {
        _scrollListData = items;
        EnableVertical();
    }
}

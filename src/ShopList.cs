/*
 * Pooled vertical list of shops. SetItems gives the list to the base class and enables vertical
 * scrolling.
 */
using UnityEngine;

public class ShopList : PooledScrollRect<Shop, ShopPrefab>
{
    public void SetItems(System.Collections.Generic.List<Shop> items)
    {
        this._scrollListData = items;
        this.EnableVertical();
    }
}

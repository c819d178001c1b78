/*
 * A single shared pooled list of avatar items. SetAvatarItems clears the old list in place, adopts
 * the new one and turns on horizontal scrolling.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarItemList : PooledScrollRect<AvatarItem, AvatarItemInListTemplate>
{
    public static AvatarItemList instance;

    private void Awake()
    {
        instance = this;
    }

    public void SetAvatarItems(List<AvatarItem> items)
    {
        _scrollListData.Clear();
        _scrollListData = items;
        
        EnableHorizontal();
    }
}

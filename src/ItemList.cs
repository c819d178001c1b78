/*
 * Pooled scroll list of Item rows, reachable through a static instance set in Awake. SetItems
 * stores the caller's list by reference rather than a copy, then calls EnableVertical.
 */
using System.Collections.Generic;

public class ItemList : PooledScrollRect<Item,ItemListElement>
{
    public static ItemList instance;

    private void Awake()
    {
        instance = this;
    }

    public void SetItems(List<Item> items) {
        _scrollListData = items;
        EnableVertical();
    }
}

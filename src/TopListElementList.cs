/*
 * A pooled scroll list of top-list items, reachable through a static instance; SetItems swaps in
 * new data and turns on horizontal scrolling.
 */
using System.Collections.Generic;
using UnityEngine;


public class TopListElementList : PooledScrollRect<TopListItem, TopListElement>
{
	public static TopListElementList instance;

	void Awake()
	{
		instance = this;
	}


	public void SetItems(List<TopListItem> items)
	{
		_scrollListData = items;
		EnableHorizontal();
	}
}

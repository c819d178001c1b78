/*
 * Defines a serializable record for one top-stylist entry and a pooled scroll list that displays
 * those records and scrolls vertically.
 */
using System.Collections.Generic;

[System.Serializable]
public class TopStylistItem
{
	public int user_id {
		get;
		set;
	}

	public string username {
		get;
		set;
	}

	public int likes {
		get;
		set;
	}

	public int user_level {
		get;
		set;
	}

	public string img_head_circular {
		get;
		set;
	}

	public int hits {
		get;
		set;
	}

	public Statistics statistics {
		get;
		set;
	}
}


public class TopStylistList : PooledScrollRect<TopStylistItem,TopStylistElement>
{
	public void SetItems(List<TopStylistItem> items)
	{
		// Stores the caller's list object itself, not a copy.
		_scrollListData = items;
		EnableVertical();
	}

}

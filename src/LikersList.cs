/*
 * Holds like data parsed into Liker and Likers and feeds a pooled scroll list of likers, with the
 * current user taken out of that list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

[Serializable]
public class Liker
{
	public int user_id { get; set; }

	public string username { get; set; }

	public int user_level { get; set; }

	public string img_head_circular { get; set; }
}

[Serializable]
public class Likers
{
	public List<Liker> likers { get; set; }
}

public class LikersList : PooledScrollRect<Liker, LikerElement>
{
    public Liker user;

    public void SetItems(List<Liker> items)
    {
        // Only the first entry whose username matches Integration's username is removed. A liker
        // with a null username would throw here.
        foreach (Liker like in items)
        {
            if (like.username.Equals(Integration.instance.username))
            {
                print("equals" + like.username);
                user = like;
                break;
                
            }
        }

        if (user != null)
        {
            items.Remove(user);
        }

        // The list passed in is changed in place and then used as the scroll data.
        _scrollListData = items;
        EnableVertical();

    }
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LikersList : PooledScrollRect<Liker, LikerElement>
{
    public Liker user;

    public void SetItems(List<Liker> items)
    {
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

        _scrollListData = items;
        EnableVertical();

    }
}

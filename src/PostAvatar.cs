/*
 * Request payload pairing a user cid with the chosen avatar items. Each item is given as a
 * category id and an item id.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PostAvatar {
    public string cid;
    public List<PostAvatarItem> items;

    public PostAvatar( string userCid, List<PostAvatarItem> items) {
      this.cid = userCid;
      this.items = items;
    }
}

[System.Serializable]
public class PostAvatarItem {
    public int category_id { get; set; }
    public int item_id { get; set; }
}

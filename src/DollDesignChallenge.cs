/*
 * Packages one doll design for a challenge; the constructor fills the items, doll, challenge, cid,
 * design Guid and height, while use_hc, get_sc and get_hc stay zero until set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DollDesignChallenge
{
    public DollDesignChallenge(List<PostItemInfo> items, int? doll_id, int? challenge_id, string user_cid, Guid doll_design_id, int? doll_height)
    {
        this.items = items;
        this.doll_id = doll_id;
        this.challenge_id = challenge_id;
        this.cid = user_cid;
        // Guid is a non-nullable struct, so unlike the nullable ints the design id always holds a
        // value.
        this.doll_design_id = doll_design_id;
        this.height = doll_height;
    }

    public List<PostItemInfo> items = new List<PostItemInfo>();
    public int? doll_id { get; set; }
    public int? challenge_id { get; set; }
    public string cid { get; set; }
    public Guid doll_design_id { get; set; }
    public int? height { get; set; }
    public int use_hc { get; set; }
    public int get_sc { get; set; }
    public int get_hc { get; set; }
}

/*
 * Serializable payload linking a doll design to a quest. The constructor fills the items, ids,
 * cid, design Guid and height. use_hc, get_sc and get_hc stay zero until set.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DollDesignQuest
{
    public int? doll_id { get; set; }
    public int? quest_id { get; set; }


    /// <summary>
    /// The constructor replaces this default empty list with the caller's list.
    /// </summary>
    public List<PostItemInfo> items = new List<PostItemInfo>();
    public string cid { get; set; }
    public Guid doll_design_id { get; set; }

    public int? height { get; set; }

    public int use_hc { get; set; }
    public int get_sc { get; set; }
    public int get_hc { get; set; }

    public DollDesignQuest(List<PostItemInfo> items, int doll_id, int quest_id, string cid, Guid doll_design_id, int height)
    {
        this.items = items;
        this.doll_id = doll_id;
        this.quest_id = quest_id;
        this.cid = cid;
        this.doll_design_id = doll_design_id;
        this.height = height;
    }
}

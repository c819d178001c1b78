/*
 * A leaderboard entry: a saved doll image, its likes and result, and the owning user and their
 * level.
 */
using UnityEngine;
using System;


[Serializable]
public class TopListItem {
    public int save_id { get; set; }
    public string img_doll { get; set; }
    public int likes { get; set; }
    public string result { get; set; }
    public User user { get; set; }
    public int user_level { get; set; }

}

/*
 * Data for one quest: its id, description, image strings, nested background, prerequisite, price,
 * requirement and reward objects, plus a state string with a time left and a time maximum.
 */
using UnityEngine;
[System.Serializable]
public class Quest
{
    public int quest_id { get; set; }
    public string description { get; set; }
    public string img_bg { get; set; }
    public string img_submission_thumb { get; set; }
    public string img_background { get; set; }
    public string img_doll { get; set; }
    public Background background { get; set; }
    public Prerequisite prerequisites { get; set; }
    public Price price { get; set; }
    public Requirement requirements { get; set; }
    public Reward rewards { get; set; }

     public string state { get; set; }
     public int state_time_left { get; set; }
     public int state_time_max { get; set; }
}

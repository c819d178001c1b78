/*
 * Holds the player account block of a login reply: identity, the sc and hc counters, level with a
 * nested Progress block, energy, owned wardrobe item ids and the doll. Every member is plain data
 * with no logic.
 */
using System.Collections.Generic;

[System.Serializable]
public class Auth
{
    public int min_version { get; set; }
    public int user_id { get; set; }
    public string username { get; set; }
    public string country { get; set; }
    public int sc { get; set; }
    public int hc { get; set; }
    public int level { get; set; }
    public float level_progress { get; set; }
    public Progress progress { get; set; }
    public int cv { get; set; }
    public int boost { get; set; }
    public Energy energy { get; set; }
    /// <summary>
    /// Unlike the other members, wardrobe is a field and starts as an empty list, so it is never
    /// null until something assigns null to it.
    /// </summary>
    public List<int> wardrobe = new List<int>();
    public int next_quest { get; set; }
    public string cid { get; set; }
    public Doll doll { get; set; }
}

[System.Serializable]
public class Progress
{
    public int level { get; set; }
    public string title { get; set; }
    public int exp { get; set; }
    public int min { get; set; }
    public int max { get; set; }
}

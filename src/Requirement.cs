/*
 * Conditions used as a Quest's requirements: level, energy, users invited, two currency amounts
 * and clothing with shop and collection ids.
 */
using UnityEngine;
[System.Serializable]
public class Requirement
{
    public int level { get; set; }
    public int energy { get; set; }
    public int users_invited { get; set; }
    public int sc { get; set; }
    public int hc { get; set; }
    public string clothes { get; set; }
    public int clothes_shop_id { get; set; }
    public int clothes_collection_id { get; set; }
}

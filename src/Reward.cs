/*
 * Reward data: two currency amounts, experience and a doll.
 */
using UnityEngine;
[System.Serializable]
public class Reward
{
    public int sc { get; set; }
    public int hc { get; set; }
    public int exp { get; set; }
    public Doll doll { get; set; }
}

/*
 * Data for one rating entry: a challenge, a reward and a duel pair.
 */
using UnityEngine;

[System.Serializable]
public class Rating
{
    public Challenge challenge { get; set; }
    public Reward reward { get; set; }
    public DuelPair duelpair { get; set; }
}

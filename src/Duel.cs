/*
 * Serializable duel record: a challenge, its reward, and an initially empty pair list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Duel
{
    public Challenge challenge;
    public Reward reward;
    public List<DuelPair> duelPairList = new List<DuelPair>();
}

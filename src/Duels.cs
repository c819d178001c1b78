/*
 * Serializable containers for duel data: a list of Duel records, a pair of entries, and each
 * entry's save id, user id, username and image fields.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Duels
{
    public List<Duel> duels = new List<Duel>();
}

[Serializable]
public class DuelPair
{
    public DuelEntry entryOne { get; set; }
    public DuelEntry entryTwo { get; set; }
}

[Serializable]
public class DuelEntry
{
    public int save_id { get; set; }
    public int user_id { get; set; }
    public string img_doll { get; set; }
    public string username { get; set; }
    public string head_circular { get; set; }
}

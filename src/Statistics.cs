/*
 * Serializable medal tally counting gold, silver and bronze.
 */
using UnityEngine;

[System.Serializable]
public class Statistics {
    public int gold { get; set; }
    public int silver { get; set; }
    public int bronze { get; set; }
}

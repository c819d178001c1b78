/*
 * Holds an energy level with its maximum and refill value as serializable data.
 */
using UnityEngine;

[System.Serializable]
public class Energy {
    public int level { get; set; }
    public int max { get; set; }
    public int refill { get; set; }
}

/*
 * Wrapper holding a list of Rating entries, created empty.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class Ratings
{
    public List<Rating> ratings = new List<Rating>();
}

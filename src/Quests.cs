/*
 * Wrapper holding a list of Quest objects, created empty.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class Quests
{
    public List<Quest>quests = new List<Quest>();
}

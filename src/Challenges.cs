/*
 * Wraps a list of Challenge entries that starts empty, never null.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class Challenges
{
    public List<Challenge> challenges = new List<Challenge>();
}

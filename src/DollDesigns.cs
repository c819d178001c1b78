/*
 * Wraps a list of DollDesignChallenge entries; the list has no initializer, so it is null until
 * assigned.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class DollDesigns
{
    public List<DollDesignChallenge> dollDesigns { get; set; }
}

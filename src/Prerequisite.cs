/*
 * Serializable list of prerequisites, each giving a level, an invited-user count and a cv value.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Prerequisites {
    public List<Prerequisite> prerequisites = new List<Prerequisite>();
}

[System.Serializable]
public class Prerequisite {
  public int level {get; set;}
  public int users_invited {get; set;}
  public int cv {get; set;}
}

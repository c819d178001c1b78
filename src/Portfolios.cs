/*
 * Serializable wrapper holding a list of Portfolio entries.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Portfolios {
    public List<Portfolio> portfolios = new List<Portfolio>();
}

/*
 * Holds reward amounts for three tiers a, b and c: tier a carries both hc and sc, tier b only hc,
 * and tier c only sc.
 */
using System;
using UnityEngine;
using TMPro;
using DG.Tweening;

[Serializable]
public class RateRewards
{
    public ATier a { get; set; }
    public BTier b { get; set; }
    public CTier c { get; set; }
}
[Serializable]
public class ATier
{
    public int hc { get; set; }
    public int sc { get; set; }
}
[Serializable]
public class BTier
{
    public int hc { get; set; }
}
[Serializable]
public class CTier
{
    public int sc { get; set; }
}

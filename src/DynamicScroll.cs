/*
 * Abstract base for a scroll view on a required ScrollRect, holding Item data, a prefab and a
 * fixed item size; each element fills itself from its placement index in the full list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public abstract class DynamicScroll : MonoBehaviour
{
    protected List<Item> data = new List<Item>();
    public float itemSize;
    public GameObject prefab;

    public abstract class DynamicScrollElement : MonoBehaviour
    {
        public abstract void Setup(int placement, List<Item> allData);
    }
}

/*
 * Base of the game's scroll lists. EnableVertical/EnableHorizontal make one element from
 * elementPrefab under content for each entry of _scrollListData and let it fill itself from its
 * placement. The scroll axis itself is set on the ScrollRect in the scene; both calls build the
 * same way. Elements are not recycled: each call drops the old ones and builds the list anew.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PooledScrollRect<TData, TElement> : MonoBehaviour where TElement : PooledScrollRectElement<TData>
{
    public GameObject elementPrefab;
    public Transform content;

    protected List<TData> _scrollListData = new List<TData>();
    protected List<TElement> activeElements = new List<TElement>();

    public void EnableVertical()
    {
        ShowElements();
    }

    public void EnableHorizontal()
    {
        ShowElements();
    }

    public void ClearActiveElements()
    {
        foreach (TElement element in activeElements)
        {
            // DesignView may already have destroyed a closet cell.
            if (element != null)
                Destroy(element.gameObject);
        }
        activeElements.Clear();
    }

    void ShowElements()
    {
        ClearActiveElements();
        for (int i = 0; i < _scrollListData.Count; i++)
        {
            GameObject newElement = Instantiate(elementPrefab, content);
            newElement.SetActive(true);
            TElement element = newElement.GetComponent<TElement>();
            activeElements.Add(element);
            element.Setup(i, _scrollListData);
        }
    }
}

/*
 * Groups two public UI Image references; both stay null until assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class EntryImages
{
    public Image doll1;
    public Image doll2;

    public EntryImages()
    {

    }
}

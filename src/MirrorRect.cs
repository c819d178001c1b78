/*
 * Every LateUpdate, copies Other's normalized scroll position onto this object's own ScrollRect.
 */
using UnityEngine;
using UnityEngine.UI;

public class MirrorRect : MonoBehaviour
{
    public ScrollRect Other;
    private void Start()
    {

    }

    void LateUpdate()
    {
        GetComponent<ScrollRect>().normalizedPosition = Other.normalizedPosition;
    }
}

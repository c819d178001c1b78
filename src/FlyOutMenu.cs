/*
 * A layout group that places its children along the vertical axis. The first child goes at the
 * origin, and child i at y = height × distance × i / childCount. Layout is recalculated on enable
 * and whenever vertical layout input is calculated. The horizontal and set-layout callbacks do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FlyOutMenu : LayoutGroup
{
    [Range(0,1)]
    public float distance;

    [Range(-1500f,1500f)]
    public float height;

    protected override void OnEnable()
    {
        base.OnEnable();
        CalculateFlyOut();
    }
    public override void SetLayoutHorizontal()
    {
        
    }

    public override void SetLayoutVertical()
    {
        
    }
    public override void CalculateLayoutInputVertical()
    {
        CalculateFlyOut();
    }
    public override void CalculateLayoutInputHorizontal()
    {
       
    }

    private void CalculateFlyOut()
    {
        // Clearing the tracker releases the previously driven properties before the children are
        // claimed again.
        m_Tracker.Clear();

        if (transform.childCount == 0)
        {
            return;
        }

        // This value is 100 / count and is divided by 100 again below, so toScale is just i /
        // childCount. For example, with 4 children, height 400 and distance 0.5, child 2 lands at
        // y = 400 × 0.5 × 0.5 = 100.
        float m_delayPerChild = 100f/transform.childCount ;


        for (int i = 0; i < transform.childCount; i++)
        {
            RectTransform child = (RectTransform)transform.GetChild(i);

            if (child != null)
            {
                m_Tracker.Add(this, child,
               DrivenTransformProperties.Anchors |
               DrivenTransformProperties.AnchoredPosition |
               DrivenTransformProperties.Pivot);
         
                if(i == 0)
                {
                    // The first child's anchors and pivot are registered as driven, but only later
                    // children have them set to the center.
                    child.localPosition = Vector3.zero;
                }
                else
                {
                    float toScale = ((i * m_delayPerChild) / 100);
                    float scaledHeight = height * toScale;
                    float heightFactor = scaledHeight * distance;
                    
                    Vector3 destination = new Vector3(0, heightFactor, 0);

                    child.localPosition = destination;

                    Vector2 newAnchor = new Vector2(.5f, .5f);
                    child.pivot = child.anchorMin = child.anchorMax = newAnchor;
                }
                
            }
        }
    }
}

/*
 * A second view switcher with its own State enum, separate from ScreenManager. ViewTransition
 * places a view at its origin, makes it opaque and eases it toward the target each frame. On every
 * frame until it arrives, it also restacks and hides the other views.
 */
using UnityEngine;
using System.Collections;

public class ScrenManager : MonoBehaviour
{
    RectTransform[] views;
    State currentView;
    Vector2 transitionFromPosition;
    Vector2 inViewPosition;
    bool inTransition;
    public enum State
    {
        MapView,
        ShopView,
        DesignView,
        PreviewClothesView,
        HomeView,
        MagazineView,
        WorkView,
        RatingView,
        RewardView,
        PortfolioView,
        AvatarGeneratorView,
        GameLogoView,
        TopListView,
        ShopItemsView,
    }
    public IEnumerator ViewTransition(RectTransform rectToTransition, Vector2 origin, Vector2 target, float speed)
    {
        rectToTransition.anchoredPosition = origin;
        rectToTransition.GetComponent<CanvasGroup>().alpha = 1;
        inTransition = true;
        while (true)
        {
            // Each frame closes speed × deltaTime of the gap. Once within 0.5 units it snaps to
            // inViewPosition, which becomes the end point even when target differs.
            rectToTransition.anchoredPosition = Vector2.Lerp(rectToTransition.anchoredPosition, target, speed * Time.deltaTime);
            if (Vector2.Distance(rectToTransition.anchoredPosition, target) < 0.5f)
            {
                rectToTransition.anchoredPosition = inViewPosition;
                inTransition = false;
                break;
            }
            ArrangeViews(rectToTransition);
            yield return null;
        }
    }
    public void ArrangeViews(RectTransform rectToTransition)
    {
        // Other views are stacked by array index, one view height plus 30 apart. A height of 800
        // gives 830, so the view at index 2 is offset by 1660 on y.
        int viewHeight = (int)rectToTransition.rect.height + 30;
        for (int i = 0; i < views.Length; i++)
        {
            if (rectToTransition.gameObject.name != views[i].gameObject.name)
            {
                views[i].anchoredPosition = transitionFromPosition;
                Vector2 position = new Vector2(transitionFromPosition.x, transitionFromPosition.y + (viewHeight * i));
                views[i].anchoredPosition = position;
                views[i].GetComponent<CanvasGroup>().alpha = 0;
            }
        }
    }
}

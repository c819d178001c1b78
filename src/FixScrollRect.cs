/*
 * Lets a shop item pass its drag events on to the shop's current ScrollRect, so dragging over
 * items still scrolls the list. A click clears the shop's swipe flag, and a release asks
 * ShopItemsView to check velocity.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FixScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, IPointerUpHandler
{
    public ScrollRect MainScroll;

    private Vector2 startPoint, endPoint;
    public static float distance;

    void Start()
    {
        // Replaces any value set in the Inspector with the scroll rect in view when this element
        // starts, so ShopItemsView.instance must already exist.
        MainScroll = ShopItemsView.instance.currentScrollRectInView;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        MainScroll.OnBeginDrag(eventData);

        startPoint = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {

        MainScroll.OnDrag(eventData);

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        MainScroll.OnEndDrag(eventData);

        endPoint = eventData.position;
    }

    public void OnPointerClick(PointerEventData eventData) //at clicking we prevent checking velocity, to prevent swiping
    {
        if (ShopItemsView.instance.touchIsSwipe)
        {
            ShopItemsView.instance.touchIsSwipe = false;
        }
    }

    public void OnPointerUp(PointerEventData eventData) //at releasing - we allow to check velocity, to allow swiping
    {

        ShopItemsView.instance.VelocityCheck();
    }

}

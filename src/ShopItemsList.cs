/*
 * Pooled vertical list of shop rows, each a ThreeItems entry shown by a ShopItemsPrefab. SetItems
 * hands the data to the base class and turns on vertical scrolling. ClearItems destroys the active
 * row objects. Drag events go to ShopItemsView's main scroll, so dragging the list scrolls the
 * outer view, while pointer down and up record a swipe distance.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShopItemsList : PooledScrollRect<ThreeItems, ShopItemsPrefab>, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    private Vector2 startSwipePosition;
    private Vector2 endSwipePosition;
    private float swipeDistance;
    public float minDistance = 2f;

    public void SetItems(System.Collections.Generic.List<ThreeItems> items)
    {
        this._scrollListData = items;
        this.EnableVertical();
    }
    public void ClearItems()
    {
        // Destroys each row and then empties the list, so the base class keeps no references to
        // destroyed objects.
        for(int i = 0; i < activeElements.Count; i++)
        {
            Destroy(activeElements[i].gameObject);
        }
        activeElements.Clear();
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        startSwipePosition = eventData.position;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        endSwipePosition = eventData.position;
        // Straight-line distance between press and release, for example (0,0) to (3,4) gives 5.
        swipeDistance = Vector2.Distance(startSwipePosition, endSwipePosition);
    }
    public void OnDrag(PointerEventData eventData)
    {
        ShopItemsView.instance.mainScroll.OnDrag(eventData);
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        ShopItemsView.instance.mainScroll.OnBeginDrag(eventData);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        ShopItemsView.instance.mainScroll.OnEndDrag(eventData);
    }
}

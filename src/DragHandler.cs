/*
 * Drags UI items with the pointer. On drop, an item either saves its position in DesignView
 * coordinates or is deleted, if DesignView reports readyToDelete or the item lands far enough
 * left. The first drag of any item finds the Delete-tagged object and adds
 * DesignView.instance.Enter and Exit to its EventTrigger. Static flags make that setup run once
 * across all items. The trigger is enabled only from the start to the end of a drag.
 * DesignView.instance must exist before any drag or click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DragHandler : MonoBehaviour, IDragHandler, IEndDragHandler,IBeginDragHandler, IPointerClickHandler
{
    /// <summary>
    /// Shared by every handler; it holds the item most recently grabbed or clicked.
    /// </summary>
    public static GameObject itemBeingDragged;

    //Neccesary for deleting
    public static bool trashSet = false;
    public static bool eventsAdded = false;

    public Vector3 startPosition;
    public Transform itemBeingDraggedTransform;
    public static GameObject deleteArea = null;
    public CanvasGroup canvasGroup;

    public Vector3 distance;
    public static bool popUpAppeared = false;

    public void OnBeginDrag(PointerEventData eventData)
    {
        itemBeingDragged = gameObject;

        canvasGroup = GetComponent<CanvasGroup>();
        itemBeingDraggedTransform = GetComponent<Transform>();
        
        
        // The offset between the pointer and the item at grab time. OnDrag subtracts it so the
        // item keeps its grab point.
        distance = Input.mousePosition - gameObject.GetComponent<RectTransform>().position;

        // The lookup runs only on the first drag of any item. Later drags reuse the static
        // reference.
        if (trashSet == false)
        {
            deleteArea = GameObject.FindGameObjectWithTag("Delete");
            trashSet = true;
        }

        deleteArea.GetComponent<EventTrigger>().enabled = true;
        
        if (eventsAdded == false)
        {
            EventTrigger.Entry entry1 = new EventTrigger.Entry();
            entry1.eventID = EventTriggerType.PointerEnter;
            entry1.callback = new EventTrigger.TriggerEvent();
            UnityAction<BaseEventData> callback1 = new UnityAction<BaseEventData>(DesignView.instance.Enter);
            entry1.callback.AddListener(callback1);
            deleteArea.GetComponent<EventTrigger>().triggers.Add(entry1);

            EventTrigger.Entry entry2 = new EventTrigger.Entry();
            entry2.eventID = EventTriggerType.PointerExit;
            entry2.callback = new EventTrigger.TriggerEvent();
            UnityAction<BaseEventData> callback2 = new UnityAction<BaseEventData>(DesignView.instance.Exit);
            entry2.callback.AddListener(callback2);
            deleteArea.GetComponent<EventTrigger>().triggers.Add(entry2);

            eventsAdded = true;
        }
        
        

    }

    public void OnDrag(PointerEventData eventData)
    {

        itemBeingDraggedTransform.position = Input.mousePosition- distance;
        // Turning off raycast blocking while dragging lets pointer events reach objects under the
        // item, such as the delete area's enter and exit triggers.
        canvasGroup.blocksRaycasts = false;

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        
        // When readyToDelete is set, the item is removed and no position is stored.
        if(DesignView.instance.readyToDelete == true)
        {
            Delete();
        }
        else
        {
            ItemInfo ItemBeingDraggedInfo = itemBeingDragged.GetComponent<ItemInfo>();
            // The stored coordinates divide out currentRatio and flip y. For example, a
            // localPosition of (50, -100) with a ratio of 2 gives xCord 25 and yCord 50.
            ItemBeingDraggedInfo.xCord = itemBeingDragged.transform.localPosition.x / DesignView.instance.currentRatio;
            ItemBeingDraggedInfo.yCord = -itemBeingDragged.transform.localPosition.y / DesignView.instance.currentRatio;

            canvasGroup.blocksRaycasts = true;
            itemBeingDragged = null;

            // An anchored x of -150 or less also deletes the item, after its coordinates have been
            // saved.
            if (gameObject.GetComponent<RectTransform>().anchoredPosition.x <= -150f)
            {
                Delete();
            }
        }
        // This runs on both paths, so the delete area's triggers are off between drags.
        deleteArea.GetComponent<EventTrigger>().enabled = false;

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        itemBeingDragged = gameObject;
        // Moving the item to last sibling draws it on top in UI order. DesignView then re-sorts
        // the layers in a coroutine.
        GetComponent<Transform>().SetAsLastSibling();
        StartCoroutine(DesignView.instance.SortItemLayers());
    }

    /// <summary>
    /// The object is kept, but its image is hidden and its sprite cleared. Resetting readyToDelete
    /// keeps the next drop from deleting.
    /// </summary>
    public void Delete()
    {
        DesignView.instance.DeleteItem(GetComponent<ItemInfo>());
        GetComponent<Image>().enabled = false;
        GetComponent<Image>().sprite = null;
        DesignView.instance.readyToDelete = false;
    }
}

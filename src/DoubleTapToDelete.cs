/*
 * Detects a double click on a UI element and passes its ItemInfo and GameObject to
 * DesignView.instance.SetItemToDoll.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DoubleTapToDelete : MonoBehaviour, IPointerClickHandler
{
    //Utility variables
    private float timeOfFirstClick = 0f;
    private float timeOfSecondClick = 0f;
    private int amountOfClicks = 0;
    private bool firstClick = false;


    //Modifiable Variables
    public float clickInterval = .7f; 
    public void OnPointerClick(PointerEventData eventData)
    {
        
        
        // The first click only records its time. A second click within clickInterval seconds runs
        // the action and resets. With the default 0.7, clicks at 3.0 and 3.5 fire; clicks at 3.0
        // and 4.0 do not.
        if (firstClick == false)
        {
            timeOfFirstClick = Time.time;
            amountOfClicks += 1;
            firstClick = true;
        }
        else
        {
            timeOfSecondClick = Time.time;
            if (timeOfSecondClick - timeOfFirstClick < clickInterval)
            {
                DesignView.instance.SetItemToDoll(gameObject.GetComponent<ItemInfo>(), gameObject);
                Debug.Log("dOUBLE");

                //Reset values
                timeOfFirstClick = 0f;
                timeOfSecondClick = 0f;
                firstClick = false;
            }
            else
            {
                // A late second click becomes the new first click, so the next click is timed from
                // here.
                timeOfFirstClick = Time.time;
                timeOfSecondClick = 0f;              
            }
        }
    }
}

/*
 * Drags world-space 2D colliders tagged Accessory or Doll with the mouse, polling input every
 * frame from Update. MousePressed picks a target under the cursor and then moves it while keeping
 * the grab offset. MouseReleased drops the target and remembers it as previoustarget. That sorting
 * order is used to lift the next grabbed accessory above it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragAndDrop : MonoBehaviour {

    Transform target;
    Vector3 targetStartPos;
    Vector3 startHitPoint;
    Vector2 offset;
    Transform previoustarget;

	void Update () {
        MousePressed();
        MouseReleased();
    }
    void MousePressed()
    {
        if (Input.GetButton("Fire1"))
        {
            Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(r.origin, r.direction);
            // A new target is taken only when none is held. While one is held, every held frame
            // falls through to the else branch, which moves it.
            if (hit.collider != null && (hit.collider.tag == "Accessory" || hit.collider.tag == "Doll") && target == null)
            {
                target = hit.collider.transform;
                targetStartPos = target.position;
                startHitPoint = hit.point;
                // This grab offset keeps the object from jumping so its pivot sits under the
                // cursor when the drag starts.
                offset.x = startHitPoint.x - targetStartPos.x;
                offset.y = startHitPoint.y - targetStartPos.y;
                if(hit.collider.tag != "Doll")
                {
                    if (previoustarget != null)
                    {
                        // Objects are compared by name, so a different object with the same name
                        // as previoustarget keeps its sorting order.
                        if (target.name != previoustarget.name)
                        {
                            target.GetComponent<Renderer>().sortingOrder = previoustarget.GetComponent<Renderer>().sortingOrder + 1;
                        }
                    }
                }
            }
            else
            {
               
                if (target != null)
                {
                    // The position follows the ray origin minus the grab offset, and z is always
                    // set to 0.
                    target.position = new Vector3(r.origin.x - offset.x, r.origin.y - offset.y, 0f);
                }
            }
         
            // Any held press that is not on a Button-tagged collider closes the right menu,
            // including a press on empty space.
            if(hit.collider == null || hit.collider.tag != "Button")
            {
                Rightmenu.rightMenuOpen = false;

            }
            
            
        }
    }
    void MouseReleased()
    {
        if (Input.GetButtonUp("Fire1"))
        {
            // This runs even when nothing was dragged, so releasing after a click on empty space
            // sets previoustarget to null.
            previoustarget = target;
            target = null;
            
        }
    }

}

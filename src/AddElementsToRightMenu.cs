/*
 * On click, fills the right menu with the items in elements. Every menu child is first hidden and
 * made unclickable. Then the first elements.Length children each take one element's sprite, a
 * matching collider and a SetAs message naming that element. Rightmenu.rightMenuOpen is set only
 * at the end, so the menu is moved only on clicks after the first.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddElementsToRightMenu : MonoBehaviour
{

    public Transform[] elements;
    public Transform rightMenu;
    public float xlimit;    // a maximum position you want your menu to slide
    public float xminimun;  // a minimum position you want your menu to slide
    public float speed;     // sliding speed

    void OnMouseDown()
    {
        var children = new List<Transform>();

        // Children are gathered in hierarchy order, so child i shows elements[i]. rightMenu needs
        // at least as many children as elements, and any extra children stay hidden.
        foreach (Transform child in rightMenu)
        {
            children.Add(child);
            child.transform.GetComponent<Renderer>().enabled = false;
            child.GetComponent<BoxCollider2D>().enabled = false;
        }

        if (Rightmenu.rightMenuOpen)
        {
            // This is a single Lerp step, not an animation. With speed 5 and deltaTime 0.02, t is
            // 0.1, so the menu lands a tenth of the way from x 16.86 toward xminimun.
            rightMenu.position = Vector3.Lerp(new Vector3(16.86f, 0, 0), new Vector3(xminimun, rightMenu.position.y, transform.position.z), speed * Time.deltaTime);
        }

        for (int i = 0; i < elements.Length; i++)
        {
            string message = "SetAs" + elements[i].name;
            children[i].transform.SendMessage(message, i);
            children[i].transform.GetComponent<Renderer>().enabled = true;
            children[i].transform.GetComponent<SpriteRenderer>().sprite = elements[i].
                GetComponent<SpriteRenderer>().sprite;

            // The collider size starts from the sprite bounds. Shoes widen it by 1.25 by 1.26 and
            // hair by 1.1 by 1.09, so a 2 by 1 shoe sprite gets a 2.5 by 1.26 collider.
            Vector2 size = children[i].GetComponent<SpriteRenderer>().sprite.bounds.size;

            // set the scale 
            children[i].transform.localScale = new Vector3(1f, 1f, 1f);

            // For different proportions
            if (elements[i].name == "shoes")
            {
                size = new Vector2(size.x * 1.25f, size.y * 1.26f);
                children[i].transform.localScale = new Vector3(1.49816f,1.49816f,1.49816f);
            }
            else if (elements[i].name == "hair")
            {
                // hair is 10% larger, scale up
                size = new Vector2(size.x * 1.1f, size.y * 1.09f);
                children[i].transform.localScale = new Vector3(1.49816f,1.49816f,1.49816f);                
            }

            children[i].GetComponent<BoxCollider2D>().size = size;
            children[i].GetComponent<BoxCollider2D>().enabled = true;
        }

        Rightmenu.rightMenuOpen = true;
    }

}

/*
 * Clicking spawns a copy of Accessory at this object's x and y, with z at -0.15. The SetAs methods
 * are called by name through SendMessage and choose which accsList entry is spawned.
 */
using UnityEngine;

public class AddAccessory : MonoBehaviour {

    public Transform[] accsList;
    public Transform Accessory;

    void Update()
    {
    }

    void OnMouseDown()
    {
        // The sorting order is set on the template itself, so every copy starts with order 1.
        Accessory.GetComponent<Renderer>().sortingOrder = 1;
        Instantiate(Accessory, new Vector3(transform.position.x, transform.position.y, -0.15f), Quaternion.identity);
    }

    void SetAsshirt()
    {
        Accessory = accsList[0];
    }

    void SetAsdress()
    {
        Accessory = accsList[1];
    }

    void SetAsbag()
    {
        Accessory = accsList[2];
    }

    void SetAshair()
    {
        Accessory = accsList[3];
    }

    void SetAsshoes()
    {
        Accessory = accsList[4];
    }
}

/*
 * Holds four item slots; the copy constructor copies each slot from another instance, and IsFull
 * is true only when all four slots are set, that is, none is null.
 */
using UnityEngine;

public class ThreeItems {

    public Item[] threeItems = new Item[4];

    public ThreeItems() {

    }

    public ThreeItems(ThreeItems other) {
        threeItems[0] = other.threeItems[0];
        threeItems[1] = other.threeItems[1];
        threeItems[2] = other.threeItems[2];
        threeItems[3] = other.threeItems[3];
    }

    public bool IsFull() {
        if(threeItems[0] != null
            && threeItems[1] != null
            && threeItems[2] != null
            && threeItems[3] != null) {

            return true;
        } else {
            return false;
        }
    }

}

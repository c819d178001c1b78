/*
 * Unity component recording an item's x and y position, size, id, clothing category id and
 * category.
 */
using UnityEngine;

public class ItemPosition:MonoBehaviour
{
    public float x;
    public float y;
    public int width;
    public int height;
    public int id;
    public int clotheCategoryId;
    public Integration.Categories category;

    public ItemPosition(float x, float y)
    {
        this.x = x;
        this.y = y;
    }
}

using UnityEngine;
/// <summary>
/// A single subcategory.
/// </summary>
[System.Serializable]
public class SubCategory {
    public int amountOfSubcategories;
    public Sprite categorySprite;
    public string categoryDescription;
    public int categoryID;
}

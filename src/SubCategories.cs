using UnityEngine;
/// <summary>
/// Class containing all the subcategories.
/// </summary>
[System.Serializable]
public class SubCategories {
    public SubCategory[] subcategories;
}

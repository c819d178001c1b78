/*
 * Unity component exposing an Inspector-editable array of subcategory view components.
 */
using UnityEngine;

public class SubCategoriesParent : MonoBehaviour
{
    public SubCategoryViewComponent[] categoryViewComponents;
}

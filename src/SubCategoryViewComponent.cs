/*
 * Unity component holding Inspector-exposed references to an Image, a TextMeshPro text and a
 * Button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SubCategoryViewComponent : MonoBehaviour
{
    public Image categoryImage;
    public TextMeshProUGUI categoryText;
    public Button categoryButton;
}

/*
 * References and values for one shop button: its images, button, lock text, collection id, level
 * and color string.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopButtonPrefabInfo : MonoBehaviour
{
    public Image buttonImage;
    public Button shopButton;
    public int collectionID;
    public Image lockImage;
    public Text lockText;
    public int level;
    public string color;
}

/*
 * One colour swatch of the avatar generator: its button, its image and the colour it picks.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ColorPicker
{
    public Button colorButton;
    public Image colorImage;
    public Color color;
}

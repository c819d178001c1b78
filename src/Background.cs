/*
 * Holds two strings naming a background image and its thumbnail.
 */
using System;

[Serializable]
public class Background
{
    public string img_background { get; set; }
    public string img_background_thumb { get; set; }
}

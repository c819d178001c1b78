/*
 * Colors a pooled list entry's image with the color at its placement in the shared color list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ColorListElement : PooledScrollRectElement<Color>
{
    public Image Img;
    public override void Setup(int placement, List<Color> allData)
    {
        Img.color = allData[placement];
    }
}

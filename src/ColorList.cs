/*
 * Adds no members of its own and only fixes PooledScrollRect's type arguments to Color and
 * ColorListElement.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorList : PooledScrollRect<Color, ColorListElement>
{
}

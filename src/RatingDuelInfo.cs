/*
 * Holds the two Image slots that show the dolls of one duel.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatingDuelInfo : MonoBehaviour
{
    public Image doll1_image;
    public Image doll2_image;
}

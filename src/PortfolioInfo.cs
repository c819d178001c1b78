/*
 * Unity component holding a submitted image and its loading indicator.
 */
using UnityEngine;
using UnityEngine.UI;

public class PortfolioInfo : MonoBehaviour {
    public Image submittedImage;
    public GameObject loadingCircle;
}

/*
 * Uses DOTween to animate an Image's fill amount to 1 over 1.5 seconds, bouncing back and forth
 * forever and reversing fill direction at each step.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FancyLoadingIcon : MonoBehaviour
{
    private Image icon;
    void Awake()
    {
        icon = GetComponent<Image>();
        Loader();
    }

    void Loader()
    {
        icon.DOFillAmount(1, 1.5f).SetEase(Ease.InCubic).SetLoops(-1, LoopType.Yoyo).OnStepComplete(() => icon.fillClockwise = !icon.fillClockwise);

    }
}

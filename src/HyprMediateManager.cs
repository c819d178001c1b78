/*
 * The game's wrapper over the HyprMediate rewarded-video network. A caller sets the flag of the
 * boost the video pays for (energyBoost, ratingBoost; shopBoost for the shop) and asks for an ad.
 * While a shop or rating video plays, GlobalManager does not reload on resume. When no video is
 * available the flags are dropped and the video boost info pop-up is shown.
 */
using UnityEngine;

public class HyprMediateManager : MonoBehaviour
{
    public static HyprMediateManager instance;

    public bool shopBoost;
    public bool ratingBoost;
    public bool energyBoost;

    void Awake()
    {
        instance = this;
    }

    public void CheckAdAvailability()
    {
        if (HyprMediate.IsAdAvailable())
        {
            HyprMediate.ShowAd();
        }
        else
        {
            shopBoost = false;
            ratingBoost = false;
            energyBoost = false;
            GlobalManager.instance.videoBoostInfoPopUp.SetActive(true);
        }
    }

    public void RatingBoost()
    {
        ratingBoost = true;
        CheckAdAvailability();
    }
}

/*
 * The shop's item grid for one collection. InitShopItemsView lays the collection's items out in
 * rows of four and shows the view. A tapped item opens the purchase window with its picture and
 * price. The server only sells items as part of a submitted design (DesignView's purchase pop-up),
 * so the window's buy button takes the player to the work view to pick a challenge; owned items
 * get no buy button.
 * mainScroll is the outer scroll and currentScrollRectInView the item list's own scroll, which
 * ShopItemsList and FixScrollRect pass drags on to. A release marks the touch as a swipe and the
 * click that follows a tap clears it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemsView : MonoBehaviour
{
    public static ShopItemsView instance;

    public ShopItemsList shopItemsList;
    public ScrollRect mainScroll;
    public ScrollRect currentScrollRectInView;
    public bool touchIsSwipe;
    public Sprite scSprite;
    public Sprite hcSprite;

    [Header("Purchase Window")]
    public GameObject purchaseWindow;
    public Image purchaseItemImage;
    public Text purchasePriceText;
    public Image purchaseCurrencyImage;
    public Button purchaseBuyButton;
    public Button purchaseCloseButton;

    [Header("Boost")]
    public GameObject shopBoostTimer;
    public Text shopBoostTimerText;

    void Awake()
    {
        instance = this;
    }

    public void InitShopItemsView(int collectionId)
    {
        List<Item> items = Integration.instance.GetShopItems(collectionId);
        List<ThreeItems> rows = new List<ThreeItems>();
        for (int i = 0; i < items.Count; i++)
        {
            if (i % 4 == 0)
            {
                rows.Add(new ThreeItems());
            }
            rows[rows.Count - 1].threeItems[i % 4] = items[i];
        }
        shopItemsList.SetItems(rows);
        ScreenManager.instance.ShowShopItemsView();
    }

    public void OpenPurchaseWindow(Item item, Image image)
    {
        purchaseWindow.SetActive(true);
        purchaseItemImage.sprite = image.sprite;
        bool owned = GlobalManager.instance.userAuth.wardrobe.Contains(item.item_id);
        if (owned)
        {
            purchasePriceText.text = "Owned";
        }
        else if (item.hardCurrency == 0)
        {
            purchasePriceText.text = item.softCurrency.ToString();
            purchaseCurrencyImage.sprite = scSprite;
        }
        else
        {
            purchasePriceText.text = item.hardCurrency.ToString();
            purchaseCurrencyImage.sprite = hcSprite;
        }
        purchaseCurrencyImage.enabled = !owned;
        purchaseBuyButton.gameObject.SetActive(!owned);

        purchaseBuyButton.onClick.RemoveAllListeners();
        purchaseBuyButton.onClick.AddListener(() =>
        {
            purchaseWindow.SetActive(false);
            GlobalManager.instance.challengeView.SetActive(true);
            ChallengeViewNew.instance.InitWrapper();
        });
        purchaseCloseButton.onClick.RemoveAllListeners();
        purchaseCloseButton.onClick.AddListener(() => purchaseWindow.SetActive(false));
    }

    public void VelocityCheck()
    {
        touchIsSwipe = true;
    }

    // Same as MapView.CheckBoostTimer, for the shop's boost timer.
    public void CheckShopBoostTimer()
    {
        if (PlayerPrefs.HasKey("shopBoostTimerStarted"))
        {
            long temp = Convert.ToInt64(PlayerPrefs.GetString("shopBoostTimerStarted"));
            DateTime oldDate = DateTime.FromBinary(temp);
            TimeSpan timeElapsed = DateTime.Now.Subtract(oldDate);
            int secondsElapsed = (int)timeElapsed.TotalSeconds;
            if (secondsElapsed > 300)
            {
                shopBoostTimer.SetActive(false);
                if (PlayerPrefs.GetInt("shopBoostWatched") <= 0)
                {
                    PlayerPrefs.SetInt("shopBoostWatched", 2);
                    PlayerPrefs.Save();
                }
            }
            else
            {
                StartCoroutine(ShopBoostTimerRoutine(300 - secondsElapsed));
            }
        }
    }

    IEnumerator ShopBoostTimerRoutine(int secondsToBoostOpen)
    {
        shopBoostTimer.SetActive(true);
        int secondsToGo = secondsToBoostOpen;
        WaitForSeconds wait = new WaitForSeconds(1f);
        while (secondsToGo > 0)
        {
            secondsToGo--;
            TimeSpan span = TimeSpan.FromSeconds(secondsToGo);
            shopBoostTimerText.text = string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
            if (secondsToGo == 0)
            {
                shopBoostTimer.SetActive(false);
                break;
            }
            yield return wait;
        }
    }
}

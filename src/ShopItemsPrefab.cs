/*
 * One pooled row of the shop grid, filled from a ThreeItems entry. Setup fills up to four slots
 * with a price or an "Owned" label, starts an image download per slot and binds each button to
 * ShopItemsView's purchase window; empty slots are blanked. A static count of finished downloads,
 * shared by all rows, periodically triggers unloading of unused assets. UpdatePrices rechecks the
 * labels against the current wardrobe without reloading images.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ShopItemsPrefab : PooledScrollRectElement<ThreeItems>
{
    public static int currentPlacement;
    public ThreeItems currentItems;
    public Text[] prices;
    public Image[] itemImages;
    public Image[] backgrounds;
    public GameObject[] loadingIndicators;
    public Button[] itemButtons;
    public Image[] currencyImages;
    public Color whiteAlphaOff;
    public static int loaded = 0;

    public override void Setup(int placement, List<ThreeItems> allData)
    {
        // Cancels downloads and fades still running from this row's previous placement, so they
        // cannot write old images into reused slots.
        StopAllCoroutines();
        currentItems = allData[placement];
        // The counter is static. Once more than 12 downloads have finished across all rows, the
        // next Setup resets it and unloads unused assets; at 13 it goes back to 0.
        if (loaded > 12)
        {
            loaded = 0;
            Resources.UnloadUnusedAssets();
        }
        // There are four slots, so threeItems and every per-slot array need at least four entries.
        // A null entry marks an empty slot.
        for (int i = 0; i < 4; i++)
        {
            if (currentItems.threeItems[i] != null)
            {
                // Locals declared inside the loop body give each listener its own item and image.
                // Capturing i instead would see its final value, 4.
                Item info = allData[placement].threeItems[i];
                Image sprite = itemImages[i];
                backgrounds[i].enabled = true;
                if (GlobalManager.instance.userAuth.wardrobe.Contains(currentItems.threeItems[i].item_id))
                {
                    prices[i].text = "Owned";
                    currencyImages[i].enabled = false;
                }
                else
                {
                    // A hardCurrency of 0 means the item is priced in soft currency. For example,
                    // hardCurrency 0 with softCurrency 150 shows "150" with the sc icon, while
                    // hardCurrency 5 shows "5" with the hc icon whatever softCurrency is.
                    if (currentItems.threeItems[i].hardCurrency == 0)
                    {
                        prices[i].text = currentItems.threeItems[i].softCurrency.ToString();
                        currencyImages[i].sprite = ShopItemsView.instance.scSprite;
                    }
                    else
                    {
                        prices[i].text = currentItems.threeItems[i].hardCurrency.ToString();
                        currencyImages[i].sprite = ShopItemsView.instance.hcSprite;
                    }
                    currencyImages[i].enabled = true;
                }
                StartCoroutine(DownloadImg(allData[placement].threeItems[i].image, itemImages[i], loadingIndicators[i]));
                // Pooled rows are reused, so old listeners are removed before the new one is
                // added.
                itemButtons[i].onClick.RemoveAllListeners();
                itemButtons[i].onClick.AddListener(delegate { ShopItemsView.instance.OpenPurchaseWindow(info, sprite); });
            }
            else
            {
                // In an empty slot, every visible part is hidden.
                prices[i].text = string.Empty;
                itemImages[i].enabled = false;
                loadingIndicators[i].SetActive(false);
                backgrounds[i].enabled = false;
                currencyImages[i].enabled = false;
            }
        }
    }
    IEnumerator DownloadImg(string url, Image img, GameObject loading)
    {
        // The image stays hidden behind the loading indicator until the download finishes, then
        // fades in.
        loading.SetActive(true);
        img.enabled = false;
        yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(url, img));
        // Counted only after completion; this feeds the unload check in Setup.
        loaded++;
        img.enabled = true;
        StartCoroutine(LerpAlpha(img));
        loading.SetActive(false);
    }
    IEnumerator DownloadImg(string url, Image img)
    {
        img.enabled = false;
        yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(url, img));
        img.enabled = true;
    }
    public void UpdatePrices()
    {
        // Applies the same ownership and currency rules as Setup to the stored currentItems,
        // without restarting downloads or rebinding buttons.
        for (int i = 0; i < 4; i++)
        {
            if (currentItems.threeItems[i] != null)
            {
                if (GlobalManager.instance.userAuth.wardrobe.Contains(currentItems.threeItems[i].item_id))
                {
                    prices[i].text = "Owned";
                    currencyImages[i].enabled = false;
                }
                else
                {
                    if (currentItems.threeItems[i].hardCurrency == 0)
                    {
                        prices[i].text = currentItems.threeItems[i].softCurrency.ToString();
                        currencyImages[i].sprite = ShopItemsView.instance.scSprite;
                    }
                    else
                    {
                        prices[i].text = currentItems.threeItems[i].hardCurrency.ToString();
                        currencyImages[i].sprite = ShopItemsView.instance.hcSprite;
                    }
                }
            }
        }
    }
    public IEnumerator LerpAlpha(Image img)
    {
        // Starts from whiteAlphaOff, then raises alpha by 0.05 per frame on a white tint and
        // reaches full opacity after about 20 frames.
        img.color = whiteAlphaOff;
        float alpha = 0;
        float increment = 0.05f;
        while (true)
        {
            alpha += increment;
            Color newColor = new Color(1, 1, 1, alpha);
            img.color = newColor;
            if (alpha >= 1)
            {
                break;
            }
            yield return null;
        }
    }
}

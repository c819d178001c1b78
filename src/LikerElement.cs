/*
 * Fills a pooled scroll-list row with one liker's level, name and circular avatar, and points its
 * button at that user's portfolio. A static counter shared by every row calls
 * Resources.UnloadUnusedAssets once every seventh avatar load.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LikerElement : PooledScrollRectElement<Liker>
{
    public Image userAvatarPic;
    public Text userLevel;
    public Text userName;
    public Button goToProfileButton;

    public static int picsLoaded = 0;
    public static int unloadInterval = 7;


    public override void Setup (int placement,  List<Liker> allData)
    {
        // A recycled row may still be downloading the previous liker's avatar, so that download is
        // stopped before it can land on this row.
        StopAllCoroutines();
        Liker elementData = allData[placement];
        this.userLevel.text = elementData.user_level.ToString();
        this.userName.text = elementData.username;

        if (userAvatarPic.sprite != null)
        {
            DestroyImmediate(userAvatarPic.material.mainTexture, true);
            StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(elementData.img_head_circular, userAvatarPic));
            picsLoaded++;

        }
        else 
        {
            StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(elementData.img_head_circular, userAvatarPic));
            picsLoaded++;
        }

        // The check uses equality and then resets, so unloading happens on loads 7, 14, 21 and so
        // on.
        if (picsLoaded == unloadInterval)
        {
            Resources.UnloadUnusedAssets();
            picsLoaded = 0;
        }

        // Pooled rows are set up again and again, so old listeners are cleared first to avoid
        // opening several portfolios per click.
        goToProfileButton.onClick.RemoveAllListeners();
        goToProfileButton.onClick.AddListener(() =>
        {
            StartCoroutine(PortfolioView.instance.InitPortfolioView(elementData.user_id));
        });

    }
}

/*
 * One design in the top list: the doll picture, its likes and its stylist. A tap opens the
 * stylist's portfolio with this design shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TopListElement : PooledScrollRectElement<TopListItem>
{
    public Image dollImage;
    public Text likesText;
    public Text userName;
    public Text userLevel;
    public Button seeDesignButton;

    public override void Setup(int placement, List<TopListItem> allData)
    {
        StopAllCoroutines();
        TopListItem item = allData[placement];
        likesText.text = item.likes.ToString();
        userName.text = item.user.username;
        userLevel.text = item.user_level.ToString();
        StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(item.img_doll, dollImage));

        seeDesignButton.onClick.RemoveAllListeners();
        seeDesignButton.onClick.AddListener(() =>
        {
            PortfolioView.instance.StartCoroutine(PortfolioView.instance.InitPortfolioView(item.user.user_id, item));
        });
    }
}

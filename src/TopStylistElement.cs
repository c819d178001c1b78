/*
 * One stylist in the top list: head picture, name, level and likes. A tap opens the stylist's
 * portfolio.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TopStylistElement : PooledScrollRectElement<TopStylistItem>
{
    public Image userAvatarPic;
    public Text userName;
    public Text userLevel;
    public Text likesText;
    public Button goToProfileButton;

    public override void Setup(int placement, List<TopStylistItem> allData)
    {
        // Stops a picture download started by an earlier Setup call on this element, so it cannot
        // finish into userAvatarPic after this one has started.
        StopAllCoroutines();
        TopStylistItem item = allData[placement];
        userName.text = item.username;
        userLevel.text = item.user_level.ToString();
        likesText.text = item.likes.ToString();
        StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(item.img_head_circular, userAvatarPic));

        goToProfileButton.onClick.RemoveAllListeners();
        goToProfileButton.onClick.AddListener(() =>
        {
            // Started on PortfolioView rather than on this element, so the portfolio load does not
            // stop if this row is destroyed; unlike TopListElement, no design is passed.
            PortfolioView.instance.StartCoroutine(PortfolioView.instance.InitPortfolioView(item.user_id));
        });
    }
}

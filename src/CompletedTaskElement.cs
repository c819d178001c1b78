/*
 * Fills one pooled row of a completed-task list from a PortfolioItem. It starts the thumbnail
 * download, rewires the design and like buttons, shows the like count and picks a result star.
 * Likes go through Integration.PostLike, which is handed this row's count text and item.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class CompletedTaskElement : PooledScrollRectElement<PortfolioItem>
{

	public Image submittedImage;
	public GameObject loadingCircle;
	public Button seeDesignButton;
	public PortfolioItem currentItem;
	public Button likeButton;
	public Image likeImage;
	public bool liked;
	public Text likedAmount;
	public Image rateStar;
	/// <summary>
	/// Called with the row's index into the shared data list each time the pool assigns this
	/// element to an item. Listeners are removed before new ones are added so handlers from earlier
	/// items do not pile up.
	/// </summary>
	public override void Setup (int placement, List<PortfolioItem> allData)
	{
		currentItem = allData [placement];

		StartCoroutine (DownloadItemImg (currentItem.img_submission_thumb));
		seeDesignButton.onClick.RemoveAllListeners ();
		seeDesignButton.onClick.AddListener (() => {
			PortfolioView.instance.OpenDesignPopUpAsChallenge (currentItem,this);
		}
		);
		likeButton.onClick.RemoveAllListeners ();
		likeButton.onClick.AddListener (() => {
			LikeWrapper (Integration.instance.usercid, currentItem.save_id, "design");
		}
		);

		likedAmount.text = currentItem.likes.ToString ();
		rateStar.enabled = true;
		// Gold, silver and bronze pick a star and an empty or unknown result hides it. Any other
		// value keeps the star shown with whatever sprite a previous item left on this reused
		// element.
		switch (currentItem.result) {

		case "gold": 
			rateStar.sprite	= PortfolioView.instance.goldenStarSprite;
			break;
		case "silver": 
			rateStar.sprite	= PortfolioView.instance.silverStarSprite;
			break;
		case "bronze": 
			rateStar.sprite	= PortfolioView.instance.bronzeStarSprite;
			break;
		case "":
			rateStar.enabled = false;
			break;
		case "unknown":
			rateStar.enabled = false;
			break;
		default: 
			break;
		}
	}

	public IEnumerator DownloadItemImg (string url)
	{
		// The image stays hidden while the download runs and is shown again only after that
		// coroutine returns.
		submittedImage.enabled = false;
		yield return StartCoroutine (SpriteParser.instance.DownloadImgToImageComponentSmooth (url, submittedImage));
		submittedImage.enabled = true;

	}

	public void LikeWrapper (string cid, int id, string context)
	{
		StartCoroutine (Like (cid, id, context));
	}

	public IEnumerator Like (string cid, int id, string context)
	{
		yield return StartCoroutine (Integration.instance.PostLike (cid, id, context, likedAmount, currentItem));

	}



}

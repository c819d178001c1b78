/*
 * Drives the portfolio screen. InitPortfolioView loads a portfolio into userPortfolio behind the
 * loading screen, fills the completed-task list, stats and doll images, then shows the view. The
 * overloads differ in whose portfolio is loaded and in whether name-change and avatar controls are
 * offered or a top-list design popup is opened. The design popup shows one design's image, likes
 * and result star, fetches its likers into currentDesignLikers for ShowLikers, and sends likes
 * through Integration.PostLike. The popup and the likers window are toggled through their
 * CanvasGroups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using System;

public class PortfolioView : MonoBehaviour
{

	public static PortfolioView instance;

	public Portfolio userPortfolio;
	public Portfolio otherPortfolio;
	public Image userDollImage;
	public Transform portfolioItemsParent;
	public Sprite likedSprite;
	public Sprite unlikedSprite;
	public Sprite goldenStarSprite;
	public Sprite silverStarSprite;
	public Sprite bronzeStarSprite;
	[HideInInspector]
	public Likers currentDesignLikers;
	public LikersList likersList;

	[Header ("PlayerStats")]
	public Text playerLevelText;
	public Text playerNameText;
	public Text playerLikesText;
	public Text goldCount;
	public Text silverCount;
	public Text bronzeCount;
	public Image playerAvatarPic;
	public GameObject changeAvatarButton;

	[Header ("DesignPopUp")]
	public Image popUpDoll;
	public GameObject designPopUp;
	public Text designLikes;
	public Button likeButtonDesign;
	public Image designButtonImage;
	public Image designRateStar;
	/// <summary>
	/// The save_id of the design currently shown in the popup.
	/// </summary>
	public int DesignIdInPopUp;

	public GameObject nameChangePopUp;

	public Text peopleLikeThisText;
	public Button openLikersButton;
	public GameObject likersWindow;

	[Header ("NameChangePopUp")]
	public GameObject nameChangeIcon;
	public InputField nameChangeInput;
	public GameObject nameLoadingIndicator;

	public Text infoTextField;
	public Button submitButton;
	public Text buttonText;
	public GameObject nameChangeWindow;

	void Awake ()
	{
		instance = this;
	}

	public void InitWrapper(){
		StartCoroutine (InitPortfolioView ());
	}

	/// <summary>
	/// Loads the signed-in user's own portfolio using the auth user id, and also fetches the avatar
	/// before filling the list.
	/// </summary>
	public IEnumerator InitPortfolioView ()
	{
		ActivateLikersWindow (false);
		ActivateDesignPopUp (false);

		SpriteParser.instance.loadingScreen.SetActive (true);


		yield return StartCoroutine (Integration.instance.GetPortfolio (Integration.instance.usercid, GlobalManager.instance.userAuth.user_id, userPortfolio));
		yield return StartCoroutine (Integration.instance.GetAvatar ());
		CompletedTaskList.instance.SetItems (userPortfolio.challenges);
		SetPlayerStats ();
		yield return StartCoroutine (DownloadPlayerDoll ());


		ScreenManager.instance.ShowPortfolioView ();
		playerLikesText.text = userPortfolio.user.likes.ToString ();

		// Waits one frame after showing the view before hiding the loading screen.
		yield return null;

		SpriteParser.instance.loadingScreen.SetActive (false);

		nameChangeIcon.SetActive(true);
		// The window is opened to set up the input and submit handler, then closed again so it is
		// ready to open later.
		nameChangeWindow.SetActive (true);
		buttonText.text = "Change";
		nameChangeInput.gameObject.SetActive (true);
		// Removing listeners first keeps repeated inits from stacking SubmitNameChange handlers.
		submitButton.onClick.RemoveAllListeners ();
		submitButton.onClick.AddListener (() => {
			SubmitNameChange ();
		}
		);
		nameChangeWindow.SetActive (false);
		changeAvatarButton.SetActive (true);

		StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(userPortfolio.doll.img_head_circular, playerAvatarPic));

	}

	/// <summary>
	/// Loads another user's portfolio into the same userPortfolio field and hides the name-change
	/// and avatar controls.
	/// </summary>
	public IEnumerator InitPortfolioView (int userId)
	{
		ActivateLikersWindow (false);
		ActivateDesignPopUp (false);
		SpriteParser.instance.loadingScreen.SetActive (true);


		yield return StartCoroutine (Integration.instance.GetPortfolio (Integration.instance.usercid, userId, userPortfolio));
		CompletedTaskList.instance.SetItems (userPortfolio.challenges);
		SetPlayerStats ();
		yield return StartCoroutine (DownloadPlayerDoll ());


		ScreenManager.instance.ShowPortfolioView ();
		playerLikesText.text = userPortfolio.user.likes.ToString ();

		yield return null;

		SpriteParser.instance.loadingScreen.SetActive (false);


		nameChangeIcon.SetActive(false);
		changeAvatarButton.SetActive (false);

		StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(userPortfolio.doll.img_head_circular, playerAvatarPic));

	}

	/// <summary>
	/// Same as the user-id overload, plus opening the given top-list design in the popup once the
	/// view is shown.
	/// </summary>
	public IEnumerator InitPortfolioView (int userId, TopListItem item)
	{
		ActivateLikersWindow (false);
		ActivateDesignPopUp (false);
		SpriteParser.instance.loadingScreen.SetActive (true);


		yield return StartCoroutine (Integration.instance.GetPortfolio (Integration.instance.usercid, userId, userPortfolio));
		CompletedTaskList.instance.SetItems (userPortfolio.challenges);
		SetPlayerStats ();
		yield return StartCoroutine (DownloadPlayerDoll ());


		ScreenManager.instance.ShowPortfolioView ();
		playerLikesText.text = userPortfolio.user.likes.ToString ();

		yield return null;

		SpriteParser.instance.loadingScreen.SetActive (false);

		OpenDesignPopUpAsChallenge (item);
		nameChangeIcon.SetActive(false);
		changeAvatarButton.SetActive (false);

		StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(userPortfolio.doll.img_head_circular, playerAvatarPic));

	}

	public void SetPlayerStats ()
	{
		playerLevelText.text = userPortfolio.user.level.ToString ();
		playerNameText.text = userPortfolio.user.username;
		playerLikesText.text = userPortfolio.user.likes.ToString ();
		goldCount.text = userPortfolio.statistics.gold.ToString ();
		silverCount.text = userPortfolio.statistics.silver.ToString ();
		bronzeCount.text = userPortfolio.statistics.bronze.ToString ();
	}

	public IEnumerator DownloadPlayerDoll ()
	{
		yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(userPortfolio.doll.img_default, userDollImage));
	}

	/// <summary>
	/// Opens the popup for a design from the completed-task list, taking its like state and count
	/// from the row element so they match what the row shows.
	/// </summary>
	public void OpenDesignPopUpAsChallenge (PortfolioItem item, CompletedTaskElement element)
	{
		ActivateDesignPopUp (true);
		ActivateLikersWindow (false);
		DesignIdInPopUp = item.save_id;
		StartCoroutine (SpriteParser.instance.DownloadImgToImageComponentSmooth (item.img_submission, popUpDoll));
		designLikes.text = item.likes.ToString ();
		// The popup's like sprite is chosen by comparing the row's current sprite name with two
		// fixed asset names. Any other name leaves the popup sprite unchanged.
		if (element.likeImage.sprite.name == "sydämiä_0") {
			designButtonImage.sprite = likedSprite;
		}
		if (element.likeImage.sprite.name == "sydämiä_1") {
			designButtonImage.sprite = unlikedSprite;
		}
		// Replaces the count set from item.likes with the row's displayed count.
		designLikes.text = element.likedAmount.text;
		likeButtonDesign.onClick.RemoveAllListeners ();
		likeButtonDesign.onClick.AddListener (() => {
			LikeWrapper (Integration.instance.usercid, item.save_id, "design",element);
		}
		);
		// Started without waiting, so ShowLikers reads whatever currentDesignLikers holds at the
		// moment it is called.
		StartCoroutine (Integration.instance.GetLikers (item.save_id, Integration.instance.usercid, currentDesignLikers));
		peopleLikeThisText.text = String.Format ("<color=#1142AA>{0}</color> people like this", item.likes.ToString ());
		designRateStar.enabled = true;
		// Gold, silver and bronze pick a star and an empty or unknown result hides it. Any other
		// value keeps the star shown with its previous sprite.
		switch (item.result) {

		case "gold": 
			designRateStar.sprite	= instance.goldenStarSprite;
			break;
		case "silver": 
			designRateStar.sprite	= instance.silverStarSprite;
			break;
		case "bronze": 
			designRateStar.sprite	= instance.bronzeStarSprite;
			break;
		case "":
			designRateStar.enabled = false;
			break;
		case "unknown":
			designRateStar.enabled = false;
			break;
		default: 
			break;
		}
	
	}

	/// <summary>
	/// Top-list variant: it always shows the liked sprite and sends likes without a row element to
	/// update.
	/// </summary>
	public void OpenDesignPopUpAsChallenge (TopListItem item)
	{
		ActivateDesignPopUp (true);
		ActivateLikersWindow (false);
		DesignIdInPopUp = item.save_id;
		StartCoroutine (SpriteParser.instance.DownloadImgToImageComponentSmooth (item.img_doll, popUpDoll));
		designLikes.text = item.likes.ToString ();
		designButtonImage.sprite = likedSprite;
		designLikes.text = item.likes.ToString ();
		likeButtonDesign.onClick.RemoveAllListeners ();
		likeButtonDesign.onClick.AddListener (() => {
			LikeWrapper (Integration.instance.usercid, item.save_id, "design");
		}
		);
		StartCoroutine (Integration.instance.GetLikers (item.save_id, Integration.instance.usercid, currentDesignLikers));
		peopleLikeThisText.text = String.Format ("<color=blue>{0}</color> people likes this", item.likes.ToString ());
		designRateStar.enabled = true;
		switch (item.result) {

		case "gold": 
			designRateStar.sprite	= instance.goldenStarSprite;
			break;
		case "silver": 
			designRateStar.sprite	= instance.silverStarSprite;
			break;
		case "bronze": 
			designRateStar.sprite	= instance.bronzeStarSprite;
			break;
		case "":
			designRateStar.enabled = false;
			break;
		case "unknown":
			designRateStar.enabled = false;
			break;
		default: 
			break;
		}

	}

	public IEnumerator DownloadSubmittedItemImage (string url, GameObject sender)
	{
		// Does nothing when the sender has no PortfolioInfo component.
		PortfolioInfo info = sender.GetComponent<PortfolioInfo> ();
		if (info != null) {
			info.loadingCircle.SetActive (true);
			yield return StartCoroutine (SpriteParser.instance.DownloadImgToImageComponent (url, info.submittedImage));
			info.submittedImage.preserveAspect = true;
			info.loadingCircle.SetActive (false);
			yield return null;
		}

	}

	public void LikeWrapper (string cid, int id, string context)
	{
		StartCoroutine (Like (cid, id, context));
	}

	public void LikeWrapper (string cid, int id, string context, CompletedTaskElement element)
	{
		StartCoroutine (Like (cid, id, context, element));
	}

	public IEnumerator Like (string cid, int id, string context)
	{
		yield return StartCoroutine (Integration.instance.PostLike (cid, id, context, designLikes));
	}

	/// <summary>
	/// Both the popup and the row show the liked sprite before the request is sent.
	/// </summary>
	public IEnumerator Like (string cid, int id, string context, CompletedTaskElement element)
	{
		designButtonImage.sprite = likedSprite;
		element.likeImage.sprite = likedSprite;
		yield return StartCoroutine (Integration.instance.PostLike (cid, id, context, designLikes, element));
	}

	public void ClearShowingItems ()
	{
		// Destroy is deferred to the end of the frame, so childCount and the child indexes stay
		// fixed while this loop runs.
		for (int i = 0; i < portfolioItemsParent.childCount; i++) {
			Destroy (portfolioItemsParent.GetChild (i).gameObject);
		}
		// Unloads assets no longer referenced, then clears the pooled list's active elements.
		Resources.UnloadUnusedAssets ();

		CompletedTaskList.instance.ClearActiveElements ();
	}

	public void SubmitNameChange ()
	{
		// Empty input is ignored; any other text is posted, with playerNameText passed along for
		// the result.
		if (nameChangeInput.text.Length > 0) {

			StartCoroutine (Integration.instance.ChangeNamePost (nameChangeInput.text, playerNameText));
		}
	}

	public void ChangeAvatar ()
	{

		List<AvatarItem> avatarItems = new List<AvatarItem> ();
		// Maps each default item id to its AvatarItem and opens the avatar generator with them.
		for (int i = 0; i < Integration.instance.avatarItems.defaults.Count; i++) {
			avatarItems.Add (Integration.instance.GetAvatarItem (Integration.instance.avatarItems.defaults [i].item_id));
		}
		AvatarGeneratorView.instance.InitFromPortfolio (avatarItems);
	}

	public void ShowLikers ()
	{
		ActivateLikersWindow (true);
		ActivateDesignPopUp (false);
		// Uses currentDesignLikers as filled by the last GetLikers call; LikersList removes the
		// current user before display.
		likersList.SetItems (currentDesignLikers.likers);
	}

	public void HideLikers ()
	{
		ActivateDesignPopUp (true);
		ActivateLikersWindow (false);
	}

	public void ActivateLikersWindow (bool state)
	{
		// Convert.ToSingle turns true into 1 and false into 0. Blocking raycasts only when shown
		// keeps the hidden window from catching taps.
		likersWindow.GetComponent<CanvasGroup> ().alpha = Convert.ToSingle(state);
		likersWindow.GetComponent<CanvasGroup> ().blocksRaycasts = state;
	}

	public void ActivateDesignPopUp (bool state)
	{
		// Only the alpha changes here; the popup's raycast blocking is left as it is.
		designPopUp.GetComponent<CanvasGroup> ().alpha = Convert.ToSingle(state);
	}
}

/*
 * Builds the home screen's quest list. GetQsts fetches quests into Integration.questList behind
 * the loading screen. InitializeQuestsList then destroys the previous quest cards, sizes the
 * scroll content and creates one card per quest, keyed by quest id. Selecting a card fills the
 * notepad panel through ShowSelectedQuestInfo and slides the notepad in. Locked quests run a
 * per-second countdown coroutine that flips them to open, and the go button starts the design view
 * for the selected quest.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class HomeView : MonoBehaviour
{

	/// <summary>
	/// Set in Awake; other views reach this component through it.
	/// </summary>
	public static HomeView instance;

	public GameObject questPrefab;
	public RectTransform questsParent;
	public Button goToQuestButton;
	public Text questDescription;
	public Text xpRewardInfoText;
	public Text scRewardInfoText;
	public Text hcRewardInfoText;
	public RectTransform questContainer;
	public RectTransform notePad;
	public Image questViewDoll;
	public Text timerText;
	/// <summary>
	/// Read by every running ChallengeTimer; once it is false, the countdowns stop at their next
	/// tick.
	/// </summary>
	public bool userInQuestView = false;
	private QuestInfo selectedQuestInfo;
	public GameObject questDescriptionIfOpen;
	public GameObject questDescriptionIfLocked;
	public Image rewardedModelImage;
	public GameObject questViewLoading;

	[Header ("Animations")]
	[Space (2)]
	public AnimationCurve notePadAnimationCurve;
	public float notePadAnimationSpeed;
	Vector2 tabletViewSpot;
	public Vector2 notePadHideSpot;
	[Space (2)]
	public AnimationCurve sideBarAnimationCurve;
	public float sideBarAnimationSpeed;
	Vector2 sideBarViewSpot;
	public Vector2 sideBarHideSpot;
	public Vector3 rotationPreset1 = new Vector3 (0f, 0f, 5f);
	public Vector3 rotationPreset2 = new Vector3 (0f, 0f, 353f);
	[Space (2)]
	public Dictionary<int, GameObject> currentlyDownloadedQuestss = new Dictionary<int, GameObject> ();

	void Awake ()
	{
		instance = this;
	}

	void Start(){
		// The notepad starts off-screen and is later animated from notePadHideSpot to zero.
		notePad.anchoredPosition = notePadHideSpot;
	}

	public void InitWrapper(){

		StartCoroutine (GetQsts ());

	}

	public IEnumerator InitQuestViewDoll(){

		if (Integration.instance.userDoll != null) {
			yield return StartCoroutine (SpriteParser.instance.DownloadImgToImageComponentWithLoading (Integration.instance.userDoll.img_default, questViewDoll, questViewLoading));
		}

	}

	public IEnumerator GetQsts ()
	{
		// Emptied before GetQuests refills it.
		Integration.instance.questList.Clear ();
		SpriteParser.instance.loadingScreen.SetActive (true);

		yield return StartCoroutine (Integration.instance.GetQuests ());
		Debug.Log ("QUEST COUNT: " + Integration.instance.questList.Count);

		SpriteParser.instance.loadingScreen.SetActive (false);

		// Cards are built only after the fetch completes, because InitializeQuestsList and its
		// height calculation both read questList.
		InitializeQuestsList ();
		ScreenManager.instance.ShowHomeView ();
	}

	public void InitializeQuestsList ()
	{
		userInQuestView = true;

		ClearDownloadedQuests ();
		CalculateScrollRectHeight ();
		// Cards alternate their tilt: the first uses preset1, the second preset2, the third
		// preset1 again.
		Vector3 prefabRotation = rotationPreset1;
		bool hasSelectedQuestInfo = false;
		foreach (Quest quest in Integration.instance.questList) {

			GameObject go = Instantiate (questPrefab);
			go.GetComponent<RectTransform> ().SetParent (questsParent, false);

			QuestInfo info = go.GetComponent<QuestInfo> ();
			info.quest_id = quest.quest_id;
			info.description = quest.description;
			info.img_bg = quest.img_bg;
			info.background = quest.background;
			info.prerequisites = quest.prerequisites;
			info.price = quest.price;
			info.requirements = quest.requirements;
			info.rewards = quest.rewards;
			info.state = quest.state;
			info.state_time_left = quest.state_time_left;
			info.state_time_max = quest.state_time_max;
			info.rewards.doll = quest.rewards.doll;

			// Only the first quest is shown in the notepad at first. An empty list leaves the
			// panel as it was.
			if (!hasSelectedQuestInfo) {
				ShowSelectedQuestInfo (info);
				hasSelectedQuestInfo = true;
			}

			if (info.img_bg != null) {
				StartCoroutine (DownloadBackgroundImage (info));
			}

			// Only quests in state locked get a countdown; all others hide their timer image.
			if (info.state == "locked") {
				StartCoroutine (ChallengeTimer (info));
			} else {
				info.timer.enabled = false;
			}

			go.GetComponent<RectTransform> ().rotation = Quaternion.Euler (prefabRotation);
			prefabRotation = prefabRotation == rotationPreset1 ? rotationPreset2 : rotationPreset1;

			info.questButton.onClick.AddListener (
				delegate {
					ShowSelectedQuestInfo (info);
				}
			);

			info.questButton.onClick.AddListener (
				delegate {
					StartCoroutine (Animations.instance.RectTransformAnimationCurve (notePad, notePadAnimationCurve, notePadHideSpot, Vector2.zero, notePadAnimationSpeed));
				}
			);

			// Dictionary.Add throws if two quests share a quest_id.
			currentlyDownloadedQuestss.Add (info.quest_id, go);
		}
		StartCoroutine(Animations.instance.RectTransformAnimationCurve (notePad, notePadAnimationCurve, notePadHideSpot, Vector2.zero, notePadAnimationSpeed));

		// On the first play-through every quest card's button is disabled, so no card can be
		// selected.
		if (GlobalManager.instance.firstPlayThrough) {
			foreach (GameObject questPrefab in instance.currentlyDownloadedQuestss.Values) {
				questPrefab.GetComponent<QuestInfo> ().questButton.enabled = false;
			}
		}
	}

	void UpdateChallenge (int challengeID)
	{
		QuestInfo q = currentlyDownloadedQuestss [challengeID].GetComponent<QuestInfo>();
		if (q.state == "locked") {
			StartCoroutine(ChallengeTimer(q));
		}
	}

	public IEnumerator ChallengeTimer (QuestInfo info)
	{
		// Counts down from the card's own snapshot of time left, subtracting one second per loop.
		int secondsToOpen = info.state_time_left;
		int maxSeconds = info.state_time_max;
		float ratio = 0f;
		while (userInQuestView && secondsToOpen > 0) {
			yield return new WaitForSeconds (1f);
			// A destroyed card compares equal to null in Unity, so the coroutine ends once
			// ClearDownloadedQuests has removed the card.
			if (info == null)
				yield break;
			secondsToOpen--;
			// Float division gives the fill fraction: with 30 seconds left of 120, the fill is
			// 0.25.
			ratio = (float)secondsToOpen / (float)maxSeconds;
			if (selectedQuestInfo == info) {
				// Integer division rounds down, so 119 seconds shows 1 minutes and anything under
				// 60 shows 0.
				timerText.text = "Quest will open in " + (secondsToOpen / 60) + " minutes";
			}
			info.timer.fillAmount = ratio;
			if (secondsToOpen < 1) {
				info.state = "open";
				break;
			}
		}
		// Also marks the quest open when the loop never ran because the starting time was already
		// 0 or less.
		if (secondsToOpen < 1) {
			info.state = "open";
		}

	}

	public void ShowSelectedQuestInfo (QuestInfo info)
	{
		// The selection is stored first so that ChallengeTimer updates timerText only for this
		// card.
		selectedQuestInfo = info;
		if (info.state == "open") {
			questDescriptionIfOpen.SetActive (true);
			questDescriptionIfLocked.SetActive (false);
			selectedQuestInfo = info;
			// The old go handler is removed so the button acts only for this quest.
			goToQuestButton.onClick.RemoveAllListeners ();
			questDescription.text = info.description;
			xpRewardInfoText.text = info.rewards.exp.ToString ();
			scRewardInfoText.text = info.rewards.sc.ToString ();
			hcRewardInfoText.text = info.rewards.hc.ToString ();
			goToQuestButton.onClick.AddListener (
				delegate {
					HomeViewGoButtonClickWrapper (info);
				}
			);
			// The reward image's parent is shown only when the quest rewards a doll, and the doll
			// head is then downloaded into it.
			if (info.rewards.doll != null) {
				rewardedModelImage.transform.parent.gameObject.SetActive (true);
				StartCoroutine (SpriteParser.instance.DownloadImgToImageComponentSmooth (info.rewards.doll.img_head, rewardedModelImage));
			} else {
				rewardedModelImage.transform.parent.gameObject.SetActive (false);

			}
		} else if (info.state == "locked") {
			// Any state other than open or locked changes nothing in the panel.
			questDescriptionIfLocked.SetActive (true);
			questDescriptionIfOpen.SetActive (false);
		}
	}

	public void HomeViewGoButtonClickWrapper(QuestInfo info){
		StartCoroutine (HomeViewGoButton (info));
	}

	public IEnumerator HomeViewGoButton(QuestInfo info){

		yield return StartCoroutine (DesignView.instance.InitializeDesign (info));
		ScreenManager.instance.ShowDesignView ();

	}

	public IEnumerator DownloadBackgroundImage (QuestInfo info)
	{
		yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponent (info.background.img_background_thumb, info.questImg));
		info.loadingAnimation.SetActive(false);
	}

	public void CalculateScrollRectHeight ()
	{
		// Each quest adds half the card's layout min height plus 5, with 30 extra overall. A min
		// height of 200 and 4 quests give 100×4 + 50 = 450, so the bottom offset becomes -450.
		float prefabHeightToGameUnitRatio = (questPrefab.GetComponent<LayoutElement> ().minHeight / 2);
		int questAmount = Integration.instance.questList.Count;
		int mathGroupSpacingInPixels = questAmount * 5 + 30;
		float contentHeight = (prefabHeightToGameUnitRatio * questAmount) + mathGroupSpacingInPixels;
		questContainer.offsetMin = new Vector2 (questContainer.offsetMin.x, -contentHeight);
	}

	public void ClearDownloadedQuests ()
	{
		foreach (GameObject item in currentlyDownloadedQuestss.Values) {
			Destroy (item);
		}
		// Cleared so the same ids can be added again without duplicate-key errors.
		currentlyDownloadedQuestss.Clear ();
	}

}

/*
 * Runs a reward screen that turns a finished challenge's or quest's rewards into a queue of Swag
 * entries in a loot bag, which the player opens one press at a time. InitializeRewardView fills
 * the queue through SetRewards and scales the bag in, and canPress is set once that tween
 * completes. Each GetSwag press goes through TakeSingleSwagFromBag, which floats a value text
 * through ShowTextValue and, after the bag's punch, emits particles through EmitPartt and
 * StartEmit; ParticleMover flies them along a quadratic Bezier curve to the matching counter and
 * passes the swag to GlobalManager. When a value text finishes fading, IfBagIsEmpty checks for an
 * empty queue and no running animation, shrinks the bag and glow, then
 * RewardsCollectedAfterActions refreshes stats and leaves the view. The swags list and the
 * animatingSwag, canPress and firstPress flags are the state these steps share.
 */
using System;
using TMPro;
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class RewardView : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake so other scripts reach this view through the class.
	/// </summary>
	public static RewardView	instance;

	public Image				background;
	public Image				dollDesigned;
	/// <summary>
	/// Captured in Awake, before any code in this class moves the image.
	/// </summary>
	Vector2						designedDollNormalPosition;
	public Image				avatarDoll;

	public Image				darkenedLayer;
	public Image				rewardPopUp;
	public Text					xpText;
	public Text					SoftCurrencyText;
	public Text					HardCurrencyText;

	public GameObject			flashGameObject;

	public Button				shareButton;
	public Button				okButton;

	ChallengeInfo				currentChallengeInfo;
	QuestInfo					currentQuestInfo;

	/// <summary>
	/// Becomes true on the first tutorial hide, so HideRewardView calls TutorialFifthStep only
	/// once.
	/// </summary>
	public bool					firstHideReward;
	/// <summary>
	/// Set by Share when the image to share has not finished downloading.
	/// </summary>
	public bool					wantToShare;

	/// <summary>
	/// Pending rewards in the order soft currency, hard currency, experience; SetRewards refills it
	/// and TakeSingleSwagFromBag consumes it from the front.
	/// </summary>
	List<Swag>					swags = new List<Swag>();

	[Header("Animations")]
	[Space(3)]
	public AnimationCurve		rewardPopUpAnimationCurve;
	public float				rewardPopUpAnimationSpeed;
	public RectTransform		rewardPopUpRectTransform;

	[Header("TaskReward")]
	public GameObject			rewardTaskPopUp;
	public GameObject			rewardTaskButtons;

	public GameObject			rewardTaskHcObject;

	public Text					youHaveMetText;
	public Text					taskSc;
	public Text					taskExp;
	public Text					taskHc;
	public Image				rewardTaskModelImage;

	public Button				taskShareButton;
	public Button				taskClaimButton;

	[Header("ChallengeReward")]
	public GameObject			rewardChallengePopUp;
	public GameObject			rewardChallengeButtons;
	public Text					challengeSc;
	public Text					challengeHc;
	public Text					challengeExp;
	public Text					challengeTimer;

	public Button				challengeShareButton;
	public Button				challengeClaimButton;

	[Header("New Loot System")]

	public RectTransform		lootGlow;
	public RectTransform		lootBag;
	public AnimationCurve		lootBagEaseCurve;

	/// <summary>
	/// True from taking a swag until StartEmit's 0.3 s wait ends; GetSwag ignores presses while it
	/// is set.
	/// </summary>
	public bool					animatingSwag;
	/// <summary>
	/// Set when the bag's intro scale tween completes, so presses before the bag has appeared do
	/// nothing.
	/// </summary>
	public bool					canPress;
	/// <summary>
	/// Lets GetSwag move the pivot to the bag's bottom only once.
	/// </summary>
	public bool					firstPress;

	public RectTransform		moneyParticlesDestination;
	public RectTransform		bezierCurvePoint;

	public RectTransform		particleSpawnPoint;

	/// <summary>
	/// Pool of value texts; ShowTextValue takes the first inactive one, so with every text active
	/// no value is shown for that swag.
	/// </summary>
	public List<Text>			textObjects = new List<Text>();

	public RectTransform		parentTransform;
	

	public GameObject				prizeParticlesPrefab;
	public GameObject				prizeParticlesExperiencePrefab;
	public GameObject				prizeParticlesHardCurrencyPrefab;

	public GameObject			prizeTextPrefab;

	/// <summary>
	/// Bezier progress per second; ParticleMover adds deltaTime times this to t, so a value of 2
	/// makes each flight last about 0.5 s.
	/// </summary>
	public float				particleSpeed;

	public RectTransform		softCurrencyParticlesDestination;
	public RectTransform		hardCurrencyParticlesDestination;
	public RectTransform		experienceParticlesDestination;

	public ParticleSystem		softCurrencyParticles;
	public ParticleSystem		hardCurrencyParticles;
	public ParticleSystem		experienceParticles;

	public Color				textStartColor;

	[Header("VotingResults")]
	public RectTransform		votingResultsBox;
	public Text					votingResultsTimeText;
	public Text					debugText;

	void Awake() {

		instance						= this;

		designedDollNormalPosition		= dollDesigned.rectTransform.anchoredPosition;

	}

	/// <summary>
	/// Only positive amounts become swags, so all-zero rewards leave the queue empty and GetSwag
	/// does nothing. Amounts come from info.challengeObject.rewards.
	/// </summary>
	public void SetRewards(ChallengeInfo info) {

		swags.Clear();

		if (info.challengeObject.rewards.sc > 0) {
		
			Swag newSwag				= new Swag(Swag.SwagType.SoftCurrency, info.challengeObject.rewards.sc);

			swags.Add(newSwag);
		
		}

		if (info.challengeObject.rewards.hc > 0) {

			Swag newSwag				= new Swag(Swag.SwagType.HardCurrency, info.challengeObject.rewards.hc);

			swags.Add(newSwag);

		}

		if (info.challengeObject.rewards.exp > 0 ) {

			Swag newSwag				= new Swag(Swag.SwagType.ExperiencePoints, info.challengeObject.rewards.exp);

			swags.Add(newSwag);

		}

	}

	/// <summary>
	/// Same order and positive-only rule as the challenge overload, reading info.rewards.
	/// </summary>
	public void SetRewards(QuestInfo info) {

		swags.Clear();

		if (info.rewards.sc > 0) {

			Swag newSwag				= new Swag(Swag.SwagType.SoftCurrency, info.rewards.sc);

			swags.Add(newSwag);

		}

		if (info.rewards.hc > 0) {

			Swag newSwag				= new Swag(Swag.SwagType.HardCurrency, info.rewards.hc);

			swags.Add(newSwag);

		}

		if (info.rewards.exp > 0) {

			Swag newSwag				= new Swag(Swag.SwagType.ExperiencePoints, info.rewards.exp);

			swags.Add(newSwag);

		}

	}

	/// <summary>
	/// Called per press. The bottom-centre pivot makes the punch and shake pivot on the bag's base.
	/// </summary>
	public void GetSwag() {

		if (!firstPress) {

			lootBag.pivot				= new Vector2(0.5f, 0.0f);

			firstPress					= true;
		
		}

		// The guard stops a press from starting a second swag while one is still being taken.
		if (!animatingSwag && canPress && swags.Count != 0) {

			animatingSwag				= true;

			TakeSingleSwagFromBag();
		
		}

	}

	public void TakeSingleSwagFromBag() {
		
		if (swags.Count > 0) {

			// Captured before removal so the punch callback still holds this swag after the list
			// has moved on.
			Swag swagToClaim				= swags[0];

			// Particles start only after the 0.3 s punch completes, while the value text below
			// appears at once.
			lootBag.DOPunchScale(new Vector3(0.3f, -0.5f, 0.0f), 0.3f, 3, 0).OnStepComplete(delegate() {

				StartCoroutine(EmitPartt(swagToClaim));

			});

			lootBag.DOShakeRotation(0.5f, 15.0f, 15, 25f, true);

			// Dropping the front entry makes the next press take the next reward type.
			swags.Remove(swags[0]);

			ShowTextValue(swagToClaim);
		
		}

	}

	/// <summary>
	/// Shows the amount as a floating text that rises 90 units over 1.5 s while fading to
	/// transparent over 1 s.
	/// </summary>
	public void ShowTextValue(Swag swag) {

		foreach (Text item in textObjects) {

			if (!item.gameObject.activeSelf) {

				item.gameObject.SetActive(true);

				item.GetComponent<RectTransform>().position				= particleSpawnPoint.position;

				item.color												= textStartColor;

				item.text												= swag.value.ToString();

				item.GetComponent<RectTransform>().DOMoveY(item.GetComponent<RectTransform>().position.y + 90, 1.5f);

				item.GetComponent<RectTransform>().DOPunchScale(new Vector3(1.15f, 1.15f, 1.15f), 1, 2, 1);

				// When the fade ends the text is deactivated to return it to the pool, and
				// IfBagIsEmpty is tried, so the bag closes after the last fade.
				item.GetComponent<Text>().DOColor(new Color(0, 0, 0, 0), 1).OnStepComplete(delegate() {

					IfBagIsEmpty();

					item.gameObject.SetActive(false);

				});
		
				// Stops after the first free text so one swag uses exactly one text.
				break;

			}

		}

	}

	/// <summary>
	/// Picks the particle system by swag type; a type matching none of the three emits nothing.
	/// </summary>
	public IEnumerator EmitPartt(Swag swag) {

		if (swag.type == Swag.SwagType.SoftCurrency) {

			StartCoroutine(StartEmit(softCurrencyParticles, swag));

		} else if (swag.type == Swag.SwagType.ExperiencePoints) {

			StartCoroutine(StartEmit(experienceParticles, swag));

		} else if (swag.type == Swag.SwagType.HardCurrency) {

			StartCoroutine(StartEmit(hardCurrencyParticles, swag));

		}

		yield return null;

	}

	/// <summary>
	/// The 0.3 s wait lets the burst spread before the particles are steered; clearing
	/// animatingSwag afterwards allows the next press while these particles are still in flight.
	/// </summary>
	public IEnumerator StartEmit(ParticleSystem particlesObj, Swag swag) {

		particlesObj.Emit(10);

		yield return new WaitForSeconds(0.3f);

		StartCoroutine(ParticleMover(particlesObj, swag));

		animatingSwag = false;

	}

	public IEnumerator ParticleMover(ParticleSystem particlesToMove, Swag swag) {

		// Sized to the 10 particles StartEmit emits; GetParticles fills at most this many and
		// returns the count.
		ParticleSystem.Particle[]	particles		= new ParticleSystem.Particle[10];

		List<Vector3> startingPositions				= new List<Vector3>();

		int numberOfParticles						= particlesToMove.GetParticles(particles);

		float t										= 0.0f;

		// Start positions are kept so every frame evaluates the curve from a fixed origin rather
		// than from the moved position.
		for (int i = 0; i < numberOfParticles; i++) {

			startingPositions.Add(particles[i].position);

		}

		// Stays at zero if the swag type matches no destination.
		Vector3						destination						= Vector3.zero;

		if (swag.type == Swag.SwagType.SoftCurrency) {

			destination												= softCurrencyParticlesDestination.localPosition;

		} else if (swag.type == Swag.SwagType.ExperiencePoints) {

			destination												= experienceParticlesDestination.localPosition;

		} else if (swag.type == Swag.SwagType.HardCurrency) {

			destination												= hardCurrencyParticlesDestination.localPosition;

		}

		// Ends on the first frame t reaches 1 or more; for example 0.95 plus a 0.1 step gives 1.05
		// on the final frame.
		while (t < 1) {

			t														= t + Time.deltaTime * particleSpeed;

			// The count is read again each frame before positions are written back.
			numberOfParticles										= particlesToMove.GetParticles(particles);

			for (int i = 0; i < numberOfParticles; i++) {

				// The control and end points take the z of 0, so particles travel in the canvas
				// plane.
				particles[i].position								= GetPointInBezierCurve(startingPositions[i], 
																		new Vector3(bezierCurvePoint.localPosition.x, bezierCurvePoint.localPosition.y, 0), 
																		new Vector3(destination.x, destination.y, 0), t);
			
			}

			particlesToMove.SetParticles(particles, numberOfParticles);
	
			yield return null;
		}

		numberOfParticles											= particlesToMove.GetParticles(particles);

		for (int i = 0; i < numberOfParticles; i++) {

			// Zero remaining lifetime removes each particle on the system's next update, after
			// which GlobalManager updates the texts for this swag.
			particles[i].remainingLifetime							= 0.0f;
		
		}

		particlesToMove.SetParticles(particles, numberOfParticles);

		StartCoroutine(GlobalManager.instance.GetSwagUpdateTexts(swag));

	}

	/// <summary>
	/// Called by every text fade but acts only once the queue is empty and no swag is animating.
	/// The pivot returns to the centre so the shrink collapses toward the middle.
	/// </summary>
	public void IfBagIsEmpty() {

		if (swags.Count <= 0 && !animatingSwag) {

			lootBag.pivot				= new Vector2(0.5f, 0.5f);

			lootBag.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutBounce);
			
			lootGlow.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutBounce).OnStepComplete(delegate() {

				RewardsCollectedAfterActions();

			});
			
			// Kills the tweens with id 1, which is the glow rotation; it loops forever with
			// auto-kill off, so it would otherwise keep running.
			DOTween.Kill(1);

		}

	}

	public void RewardsCollectedAfterActions(ChallengeInfo info) {

	}

	/// <summary>
	/// Both mission types start GetStatsLevels. A challenge during the first play-through moves to
	/// TutorialTenthStep instead of hiding the view.
	/// </summary>
	public void RewardsCollectedAfterActions() {
		
		if (GlobalManager.instance.isCurrentMissionAChallenge) {

			int totalSC										= GlobalManager.instance.currentSoftCurrency + GlobalManager.instance.currentlyOnGoingChallengeInfo.rewards.sc;
			int totalHC										= GlobalManager.instance.currentHardCurrency + GlobalManager.instance.currentlyOnGoingChallengeInfo.rewards.hc;

			StartCoroutine(Integration.instance.GetStatsLevels());

			if (GlobalManager.instance.firstPlayThrough) {

				HelperManager.instance.TutorialTenthStep();

			} else {

				HideRewardView();

			}

		} else {

			int totalSC										= GlobalManager.instance.currentSoftCurrency + GlobalManager.instance.currentlyOnGoingQuestInfo.rewards.sc;
			int totalHC										= GlobalManager.instance.currentHardCurrency + GlobalManager.instance.currentlyOnGoingQuestInfo.rewards.hc;

			StartCoroutine(Integration.instance.GetStatsLevels());

			HideRewardView();

		}

	}
	
	/// <summary>
	/// Quadratic Bezier: t of 0 gives start, t of 1 gives end, and t of 0.5 gives 0.25 start plus
	/// 0.5 middle plus 0.25 end.
	/// </summary>
	public Vector3 GetPointInBezierCurve(Vector3 start, Vector3 middle, Vector3 end, float t) {
	
		return (1 - t) * (1 - t) * start + 2 * t * (1 - t) * middle + t * t * end;	

	}

	public IEnumerator	InitializeRewardView(ChallengeInfo info, Sprite backgroundSprite, Sprite doll, int totalScCost, int totalHcCost) {

		ScreenManager.instance.googleAnalytics.LogScreen("ChallengeReward");

		// The task pop-up is shrunk and hidden because the challenge reward does not use it.
		rewardTaskPopUp.GetComponent<RectTransform>().localScale = Vector3.zero;
				
		if (GlobalManager.instance.firstPlayThrough) {

			HelperManager.instance.TutorialNinthStep();

		}

		// Parks the voting results box at y -309 so ShowVotingResultBox can slide it up to 0.
		Vector2 temp											= votingResultsBox.anchoredPosition;

		temp.y													= -309;

		votingResultsBox.anchoredPosition						= temp;

		ScreenManager.instance.ShowRewardView();

		currentChallengeInfo									= info;

		rewardTaskPopUp.SetActive(false);

		ScreenManager.instance.googleAnalytics.LogScreen("Reward");
		ScreenManager.instance.googleAnalytics.DispatchHits();

		SetRewards(info);

		// On completion ChangePivotAndCanPress enables presses.
		lootBag.DOScale(1.0f, 0.5f).
			SetEase(lootBagEaseCurve).
			OnStepComplete(delegate() {

				ChangePivotAndCanPress();

			});

		lootGlow.DOScale(1.0f, 0.2f).SetEase(Ease.InCirc);

		// Spins the glow 360 degrees every 6 s without end; id 1 lets IfBagIsEmpty stop it.
		lootGlow.DORotate(new Vector3(0, 0, 360), 6.0f, RotateMode.LocalAxisAdd).SetId(1).SetLoops(-1, LoopType.Restart).SetAutoKill(false).SetEase(Ease.Linear);	

		background.enabled										= true;

		// The hard currency row is hidden when the challenge gives none.
		if (info.rewards.hc == 0) {

			challengeHc.transform.parent.gameObject.SetActive(false);
		
		}

		// With a boost each label shows two equal halves: sc 150 shows "75 + 75". Integer division
		// drops the remainder, so 151 also shows "75 + 75".
		if (info.boostWasOnWhenEntering) {

			int singleSc				= info.rewards.sc / 2;
			int singleHc				= info.rewards.hc / 2;
			int singleExp				= info.rewards.exp / 2;

			challengeSc.text			= string.Format(singleSc.ToString() + " + " + singleSc.ToString());
			challengeHc.text			= string.Format(singleHc.ToString() + " + " + singleHc.ToString());
			challengeExp.text			= string.Format(singleExp.ToString() + " + " + singleExp.ToString());
		
		} else {

			challengeSc.text			= info.rewards.sc.ToString();
			challengeHc.text			= info.rewards.hc.ToString();
			challengeExp.text			= info.rewards.exp.ToString();

		}

		GlobalManager.instance.UpdateCurrenciesRewardView(totalScCost, totalHcCost);

		yield return null;
	}

	/// <summary>
	/// Slides the box from its parked spot to 0 over 2 s. The seconds become whole hours and
	/// minutes: 5400 shows "1 hours, 30 minutes", and days fold into hours, so 90000 shows "25
	/// hours, 0 minutes".
	/// </summary>
	public void ShowVotingResultBox(float resultsIn) {

		votingResultsBox.DOAnchorPosY(0, 2.0f).
			SetEase(Ease.OutBack);

		TimeSpan result											= TimeSpan.FromSeconds(resultsIn);

		string timePresentation									= string.Format("{0} hours, {1} minutes", (int)result.TotalHours, result.Minutes);

		votingResultsTimeText.text								= timePresentation;

	}

	/// <summary>
	/// Also sets firstPress so GetSwag leaves the pivot alone on the first press.
	/// </summary>
	public void ChangePivotAndCanPress() {
		
		lootBag.pivot											= new Vector2(0.5f, 0.0f);
		
		canPress												= true;

		firstPress												= true;

	}

	/// <summary>
	/// Adds the rewards of the challenge stored by the challenge InitializeRewardView to the
	/// current balances.
	/// </summary>
	public void ChallengeCurrencies() {

		GlobalManager.instance.UpdateCurrencies(GlobalManager.instance.currentSoftCurrency + currentChallengeInfo.rewards.sc, GlobalManager.instance.currentHardCurrency + currentChallengeInfo.rewards.hc);

	}

	/// <summary>
	/// Only outside the first play-through and without a pushGranted key. The first call stores the
	/// current time in pushTime; later calls overwrite it once more than one day has passed.
	/// </summary>
	public void ShowPushPopUp() {

		if (!GlobalManager.instance.firstPlayThrough && !PlayerPrefs.HasKey("pushGranted")) {

			if (!PlayerPrefs.HasKey("pushTime")) {

				DateTime currentTime				= DateTime.Now;

				PlayerPrefs.SetString("pushTime", currentTime.ToString());

				PlayerPrefs.Save();

			} else {

				DateTime timeToDisplayPopUp			= DateTime.Parse(PlayerPrefs.GetString("pushTime"));

				DateTime currentTime				= DateTime.Now;

				TimeSpan diff						= currentTime - timeToDisplayPopUp;

				if (diff.TotalDays > 1.0f) {				
				
					PlayerPrefs.SetString("pushTime", currentTime.ToString());

					PlayerPrefs.Save();

				}

			}

		}
	
	}

	/// <summary>
	/// Unlike the challenge overload, it waits 0.4 s before the bag appears and only sets canPress,
	/// so the first GetSwag moves the pivot itself.
	/// </summary>
	public IEnumerator	InitializeRewardView(QuestInfo info, Sprite backgroundSprite, Sprite doll, int totalScCost, int totalHcCost) {

		ScreenManager.instance.googleAnalytics.LogScreen("InvitationReward");

		if (GlobalManager.instance.firstPlayThrough) {

			HelperManager.instance.TutorialFourthStep();

		}

		Vector2 temp														= votingResultsBox.anchoredPosition;

		temp.y																= -309;

		votingResultsBox.anchoredPosition									= temp;

		ScreenManager.instance.ShowRewardView();

		rewardChallengePopUp.SetActive(false);

		// The circular head image is downloaded only when the reward includes a doll, as is the
		// met text below.
		if (info.rewards.doll != null) {

			StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(info.rewards.doll.img_head_circular, rewardTaskModelImage));
		
		}

		ScreenManager.instance.currentState										= ScreenManager.State.RewardView;
		ScreenManager.instance.currentView										= ScreenManager.instance.rewardView;

		ScreenManager.instance.googleAnalytics.LogScreen("Reward");
		ScreenManager.instance.googleAnalytics.DispatchHits();
				
		SetRewards(info);

		yield return new WaitForSeconds(0.4f);

		lootBag.DOScale(1.0f, 0.5f).
			SetEase(lootBagEaseCurve).
			OnStepComplete(delegate() {
					
				canPress												= true;

			});

		lootGlow.DOScale(1.0f, 0.2f).SetEase(Ease.InCirc);

		lootGlow.DORotate(new Vector3(0, 0, 360), 6.0f, RotateMode.LocalAxisAdd).SetId(1).SetLoops(-1, LoopType.Restart).SetAutoKill(false).SetEase(Ease.Linear);

		// Grows the task pop-up to full size over 0.5 s.
		rewardTaskPopUp.GetComponent<RectTransform>().DOScale(Vector3.one, 0.5f)
			.SetEase(Ease.InQuart);

		if (info.rewards.doll != null) {

			youHaveMetText.text										= string.Format("You met <color=#5B6BA6FF>{0}</color>. She was impressed with your style.", info.rewards.doll.doll_name);

		}

		GlobalManager.instance.UpdateCurrenciesRewardView(totalScCost, totalHcCost);

		yield return null;
	}

	/// <summary>
	/// Puts the game canvas in camera space while the reward particle object is active;
	/// DeactivateParticleMode restores overlay mode.
	/// </summary>
	public void ActivateParticleMode() {

		GlobalManager.instance.rewardParticles.gameObject.SetActive(true);

		GlobalManager.instance.gameCanvas.renderMode				= RenderMode.ScreenSpaceCamera;
		
	}

	public void DeactivateParticleMode() {

		GlobalManager.instance.rewardParticles.gameObject.SetActive(false);

		GlobalManager.instance.gameCanvas.renderMode				= RenderMode.ScreenSpaceOverlay;
		
	}

	/// <summary>
	/// Every branch clears the design background and calls GlobalManager.Empty. The normal branch
	/// reopens the challenge view, and the play-through-without-tutorial branch starts the rating
	/// view.
	/// </summary>
	public void HideRewardView() {

		if (GlobalManager.instance.firstPlayThrough) {

			DesignView.instance.designViewBackground.enabled		= false;

			GlobalManager.instance.Empty();

			if (!firstHideReward) {

				HelperManager.instance.TutorialFifthStep();
				
				firstHideReward									= true;
			
			}
					
		} else if (GlobalManager.instance.firstPlayThroughWithoutTutorial) {

			RatingView.instance.InitWrapper();
			
			DesignView.instance.designViewBackground.sprite		= null;

			DesignView.instance.designViewBackground.enabled	= false;

			GlobalManager.instance.Empty();
		
		} else {

			DesignView.instance.designViewBackground.sprite		= null;

			DesignView.instance.designViewBackground.enabled	= false;

			GlobalManager.instance.Empty();

			GlobalManager.instance.challengeView.SetActive(true);

			ChallengeViewNew.instance.InitWrapper();
		
		}

	}

	public void CloseRewardPopUp() {

		rewardPopUp.gameObject.SetActive(false);

		darkenedLayer.enabled										= false;

	}

	/// <summary>
	/// The image stays disabled until the download coroutine finishes, so it appears only after the
	/// new sprite has been assigned.
	/// </summary>
	public IEnumerator DownloadAndAssignDollTask(string text) {

		dollDesigned.enabled										= false;

		yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponent(text, dollDesigned));

		dollDesigned.enabled										= true;

	}

	/// <summary>
	/// Same as the task version, but the challenge buttons are shown once the doll is in place.
	/// </summary>
	public IEnumerator DownloadAndAssignDollChallenge(string text) {

		dollDesigned.enabled										= false;

		yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponent(text, dollDesigned));

		dollDesigned.enabled										= true;

		rewardChallengeButtons.SetActive(true);

	}

	public void SetShareButtonChallenge(string text, string url) {

		rewardChallengeButtons.SetActive(true);

		// Listeners are removed first so repeated calls do not stack several Share calls on one
		// click.
		challengeShareButton.onClick.RemoveAllListeners();

		challengeShareButton.onClick.AddListener(() => Share());

	}

	public void SetShareButtonTask(string text, string url) {

	}

	/// <summary>
	/// Only records the wish to share while the image download is incomplete.
	/// </summary>
	public void Share() {

		if (!SocialShare.instance.imgDownloadComplete) {

			wantToShare 											= true;

		}

	}

}

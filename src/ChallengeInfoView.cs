/*
 * Holds a challenge panel's text, image and button, and publishes the panel through a static
 * reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeInfoView : MonoBehaviour {

	public static ChallengeInfoView instance;

	public Text challengeInfoViewDescriptionText;
	public Image challengeDoll;
	public Button challengeInfoPlayButton;

	void Awake () {
		// A panel that wakes later replaces this reference.
		instance = this;
	}

	public void DesignViewAsSelectedChallenge(ChallengeInfo info) {
	}
}

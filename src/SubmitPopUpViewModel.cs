/*
 * Holds the UI text element that shows rewards in the submit pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubmitPopUpViewModel:MonoBehaviour {

	public Text rewardsText;

}

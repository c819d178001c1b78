/*
 * Runs a five-minute boost cooldown stored in PlayerPrefs. PressAd counts presses in
 * shopBoostWatched and starts the timer when the count runs out. StartBoostTimer saves the start
 * time and counts down on screen. CheckBoostTimer uses the saved time to either end the cooldown
 * or resume it.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class MapView : MonoBehaviour
{

	public static MapView instance;

	public GameObject mapBoostTimer;
	public GameObject mapBoostButton;
	public Text mapBoostTimerText;

	void Awake(){
		instance = this;
	}

	public void PressAd(){
		// The first press with no key stores 1; the next press reads 1, stores 0 and starts the
		// timer.
		if (PlayerPrefs.HasKey("shopBoostWatched")) {
			print ("haskey");
			int shopBoostWatched = PlayerPrefs.GetInt ("shopBoostWatched");
			PlayerPrefs.SetInt ("shopBoostWatched", shopBoostWatched - 1);
			PlayerPrefs.Save ();
			if (shopBoostWatched <= 1) {
				print("startTimer");
				StartBoostTimer ();
			}
		} else {
			print("init boostwatched pref");
			PlayerPrefs.SetInt ("shopBoostWatched", 1);
			PlayerPrefs.Save ();
		}

	}

	public void StartBoostTimer(){
		// ToBinary keeps the DateTime kind so that FromBinary in CheckBoostTimer can restore it.
		PlayerPrefs.SetString ("shopBoostTimerStarted", DateTime.Now.ToBinary ().ToString ());
		PlayerPrefs.Save ();
		StartCoroutine (StartBoostTimerRoutine (300));

	}

	public void CheckBoostTimer(){
		if (PlayerPrefs.HasKey ("shopBoostTimerStarted")) {
			long temp = Convert.ToInt64 (PlayerPrefs.GetString ("shopBoostTimerStarted"));
			DateTime oldDate = DateTime.FromBinary (temp);
			DateTime now = DateTime.Now;
			TimeSpan timeElapsed = now.Subtract (oldDate);
			int secondsElapsed = (int)timeElapsed.TotalSeconds;
			// 300 seconds matches the countdown length; for example, 120 seconds elapsed resumes
			// the display at 180.
			if (secondsElapsed > 300) {
				OpenMapBoostButton ();
				// The counter is reset to 2 only if it has been used up.
				if (PlayerPrefs.GetInt ("shopBoostWatched") <= 0) {
					PlayerPrefs.SetInt ("shopBoostWatched", 2);
					PlayerPrefs.Save ();
				}


			} else {
				StartCoroutine (StartBoostTimerRoutine (300 - secondsElapsed));
			}
		}

	}

	public IEnumerator StartBoostTimerRoutine(int secondsToBoostOpen)
	{
		mapBoostTimer.SetActive (true);
		int secondsToGo = secondsToBoostOpen;
		TimeSpan firstSpan = TimeSpan.FromSeconds (secondsToBoostOpen);
		WaitForSeconds wait = new WaitForSeconds (1f);
		while (secondsToGo > 0) {
			// Decrements before drawing, so a 300-second start first shows 04:59. The timer hides
			// as soon as it reaches zero, without a final wait.
			secondsToGo--;
			firstSpan = TimeSpan.FromSeconds (secondsToGo);
			mapBoostTimerText.text = string.Format ("{0:D2}:{1:D2}", 
				firstSpan.Minutes,
				firstSpan.Seconds);
			if (secondsToGo == 0) {
				OpenMapBoostButton ();
				break;
			}
			yield return wait;
		}
	}

	public void OpenMapBoostButton(){
		mapBoostTimer.SetActive (false);
	}
}

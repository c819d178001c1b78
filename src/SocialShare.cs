/*
 * Downloads a picture to share from a URL, keeping the share text, URL and challenge flag of the
 * latest request. imgDownloadComplete stays false from the start of a download until the texture
 * is stored, so other code can poll it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SocialShare : MonoBehaviour
{
	public static SocialShare instance;

	Texture2D picToShare;

	public GameObject getsocialImage;

	public Text getsocialText;

	public bool imgDownloadComplete;

	public string currentText;

	public string currentUrl;

	public bool currentIsChallenge;

	void Awake()
	{
		instance = this;
	}

	public void SetupGetSocial() {
	}

	public void SmartInvites()
	{
	}

	public void ShareImage(string text, string url, bool isChallenge)
	{
		if (isChallenge)
		{
		}
		else
		{
		}
	}

	public IEnumerator addPicture(string text, string url, bool isChallenge)
	{
		currentText = text;
		currentUrl = url;
		currentIsChallenge = isChallenge;

		imgDownloadComplete = false;
		WWW www = new WWW(url);
		yield return www;

		picToShare = www.texture;
		www.Dispose();
		imgDownloadComplete = true;

		if (RewardView.instance.wantToShare)
		{
		}
	}
}

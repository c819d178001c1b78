/*
 * Fills one challenge card in the challenge list. InitializeChallenge writes the challenge's texts
 * and rewards into the card and loads the doll's head image, or falls back to the boss image. The
 * button opens the details page only when the state is "open". Otherwise the card shows the lock
 * overlay and a locked pop-up. InitializeChallenge then starts ChallengeViewNew's timer coroutine
 * for this card.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[Serializable]
public class ChallengeInfo : MonoBehaviour
{
    public int challenge_id;
    public string description;
    public string img_bg;
    public Background background;
    public Prerequisite prerequisites;
    public Price price;
    public Requirement requirements;
    public Reward rewards;
    public Doll doll;

    public Image challengeBackround;
    public Button challengeButton;
    public Image challengeFrame;
    public GameObject loadingAnimation;

    public RateRewards rewards_rate;

    public Image timer;
    public string timerText;
    public Text timerTextObject;

    public string state;
    public int state_time_left;
    public int state_time_max;

    public string img_head_circular;

    public Challenge challengeObject;

    public Text challengeDescription;
    public Text softCReward;
    public Text energyOff;
    public Image challengeImage;
    public Text challengeTimer;
    public GameObject lockedChallengeTextures;
    public Text modelNameText;
    public Text challengeExpText;
    public int currentSecondsStillOpen;
 
    // Rating Challenge Rewards
    [Header("Rating Rewards")]
    public Text goldenHc;
    public Text goldenSc;
    public Text silverHc;
    public Text bronzeSc;
 
    public bool boostWasOnWhenEntering;

    /// <summary>
    /// Copies the challenge's data fields into this card and keeps the challenge itself in
    /// challengeObject. No UI references are set here.
    /// </summary>
    public ChallengeInfo(Challenge challenge)
    {
        challenge_id = challenge.challenge_id;
        description = challenge.description;
        img_bg = challenge.img_bg;
        background = challenge.background;
        prerequisites = challenge.prerequisites;
        price = challenge.price;
        requirements = challenge.requirements;
        rewards = challenge.rewards;
        doll = challenge.doll;
        rewards_rate = challenge.rewards_rate;
        challengeObject = challenge;
    }

    public ChallengeInfo()
    {
    }

    public void InitializeChallenge(Challenge challenge)
    {
        challengeDescription.text = challenge.description;
        softCReward.text = challenge.rewards.sc.ToString();
        // Energy is shown as a cost, so a price of 5 reads "-5".
        energyOff.text = "-" + challenge.price.energy.ToString();
        challengeExpText.text = challenge.rewards.exp.ToString();
        challengeObject = challenge;

        // Challenges without a doll are the boss and get the shared bossLadyImage and the name
        // "Boss".
        if (challenge.doll != null)
        {
            StartCoroutine(DownloadImg(challenge.doll.img_head_circular, challengeImage));
            modelNameText.text = challenge.doll.doll_name;
        }
        else
        {
            challengeImage.sprite = ChallengeViewNew.instance.bossLadyImage;
            modelNameText.text = "Boss";
        }

        if (challenge.state == "open")
        {
            // Listeners are cleared first so that re-initializing a card never stacks click
            // handlers.
            challengeButton.onClick.RemoveAllListeners();
            challengeButton.onClick.AddListener(() =>
            {
                ChallengeViewNew.instance.ShowDetailsPageAsChallenge(challenge);
            });
            lockedChallengeTextures.SetActive(false);
        }
        else
        {
            // Every state other than "open", such as "soon" or "locked", shows the lock and the
            // locked pop-up with the model's name shown on the card ("Boss" without a doll).
            lockedChallengeTextures.SetActive(true);
            challengeButton.onClick.RemoveAllListeners();
            challengeButton.onClick.AddListener(() =>
            {
                ChallengeViewNew.instance.ShowDollLockedPopUp(modelNameText.text);
            });
        }

        StartCoroutine(ChallengeViewNew.instance.ChallengeTimer(this));

        // Setup rewards information
        goldenHc.text = challenge.rewards_rate.a.hc.ToString();
        goldenSc.text = challenge.rewards_rate.a.sc.ToString();
        silverHc.text = challenge.rewards_rate.b.hc.ToString();
        bronzeSc.text = challenge.rewards_rate.c.sc.ToString();

    }

    public IEnumerator DownloadImg(string url, Image img)
    {
        yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(url, img));
    }

    public void UpdateTimer(string time, Text textObject)
    {
        textObject.text = time;
    }


}

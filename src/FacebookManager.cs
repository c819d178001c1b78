/*
 * Handles what happens after a social account is linked. StartPreviousGame restores the account's
 * saved auth and user id, marks every stage and tip as already seen, and unlocks the map and top
 * bar. StartNewGame keeps the current user id. Both paths store "fbConnected", and Start reads it
 * on later launches to hide the map and avatar link buttons. Other scripts reach this component
 * through the static instance set in Awake.
 */
using Stores;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FacebookManager : MonoBehaviour
{
    public static FacebookManager instance;

    public Text debugText;

    public GameObject FbPopUp;
    public GameObject FbNewGameOrPreviousPopUp;
    public GameObject FbMapButton, FbAvatarButton;
    public Text fbPopUpText;


    // Awake function from Unity's MonoBehavior
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Only the key's presence is tested, so any stored value hides both link buttons on later
        // launches.
        if (PlayerPrefs.HasKey("fbConnected"))
        {
            FbMapButton.SetActive(false);
            FbAvatarButton.SetActive(false);
        }
    }

    public void SetInit()
    {
    }

    public void OnHideUnity(bool isGameShown)
    {
    }


    public void FBLogin()
    {
        List<string> permissions = new List<string>();
        permissions.Add("public_profile");
    }



    public void OpenFbPopUp()
    {
        FbPopUp.SetActive(true);
    }

    public void StartPreviousGame()
    {
        // Without linked account data this does nothing, and both pop-ups stay open.
        if (Integration.instance.userFacebookData != null)
        {
            GlobalManager.instance.UpdateUserAuth(Integration.instance.userFacebookData.auth);
            GlobalManager.instance.firstPlayThrough = false;
            FbNewGameOrPreviousPopUp.SetActive(false);
            ScreenManager.instance.ShowMapView();
            // The linked account's id replaces the current one in memory and in storage, so later
            // sessions load the restored player.
            Integration.instance.userid = Integration.instance.userFacebookData.auth.user_id;
            PlayerPrefs.SetInt("UserID", Integration.instance.userFacebookData.auth.user_id);
            PlayerPrefs.SetString("avatarStage", "avatarCreated");
            PlayerPrefs.SetString("secondStage", "second");
            PlayerPrefs.SetString("thirdStage", "third");
            PlayerPrefs.SetString("finalStage", "final");
            PlayerPrefs.SetInt("bossChallengeExplained", 1); //player must see dialog only once
            PlayerPrefs.SetInt("starterPack", 1); //player must see dialog only once
            PlayerPrefs.SetInt("fbConnected", 1);
            PlayerPrefs.SetInt("layerTip", 1);
            // Save writes the prefs to disk now, so the choice is kept even if the app quits
            // before Unity would save them itself.
            PlayerPrefs.Save();
            FbNewGameOrPreviousPopUp.SetActive(false);
            FbPopUp.SetActive(false);
            HelperManager.instance.EnableOrDisableAllMapButtons(true);
            HelperManager.instance.SetTopBarButtons(true);
            FbMapButton.SetActive(false);
            FbAvatarButton.SetActive(false);
            print("laellel");
        }
    }

    public void StartNewGame()
    {
        FbNewGameOrPreviousPopUp.SetActive(false);
        FbPopUp.SetActive(false);
        PlayerPrefs.SetInt("fbConnected", 1);
        // Stores the current session's id, not the linked account's, so progress continues on the
        // existing player.
        PlayerPrefs.SetInt("UserID", Integration.instance.userid);
        PlayerPrefs.Save();
        FbMapButton.SetActive(false);
        FbAvatarButton.SetActive(false);
    }

}

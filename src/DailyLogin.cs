/*
 * Tracks the daily login by comparing server time with a Unix timestamp kept in PlayerPrefs. Start
 * reads the stored stamp: if none exists it runs FirstLogin, which fetches the server time and
 * saves the reply text as the stamp; otherwise GetTimeAndCheck fetches the time and passes it to
 * UnixTimeStampToDateTime, which measures the hours since the stored stamp. A failed request
 * leaves the stored stamp unchanged.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class DailyLogin : MonoBehaviour
{
    public string storedDate;

    const string lastLoginPlayerPrefsID = "lastDailyAwardRewardedTimeStamp";
    string lastDailyRewardLoginStamp;

    // Use this for initialization
    void Start()
    {
        lastDailyRewardLoginStamp = PlayerPrefs.GetString(lastLoginPlayerPrefsID);

        if (string.IsNullOrEmpty(lastDailyRewardLoginStamp))
            StartCoroutine(FirstLogin());

        else
            StartCoroutine(GetTimeAndCheck());
    }

    IEnumerator GetTimeAndCheck()
    {
        UnityWebRequest time = UnityWebRequest.Get("http://app.dressup-api.example/api/v2/dailyLogin.php");
        yield return time.Send();

        if (time.isError)
        {
            Debug.Log(time.error);
        }
        else
        {
            UnixTimeStampToDateTime(int.Parse(time.downloadHandler.text));
        }
        time.Dispose();
    }

    public void UnixTimeStampToDateTime(int unixTimeStamp)
    {
        // Unix timestamp is seconds past epoch
        System.DateTime serverTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
        serverTime = serverTime.AddSeconds(unixTimeStamp).ToUniversalTime();

        // The stored stamp is the raw reply text that FirstLogin saved, so it parses the same way
        // as the fresh server reply.
        var lastLogin = int.Parse(lastDailyRewardLoginStamp);
        System.DateTime lastLoginTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
        lastLoginTime = lastLoginTime.AddSeconds(lastLogin).ToUniversalTime();


        TimeSpan diff = serverTime.Subtract(lastLoginTime);

        // The longer gap is tested first, so a gap between 22 and 48 hours reaches only the second
        // branch; for example, 30 hours fails the first test and passes the second.
        if(diff.TotalHours > 48)
        {
        }
        else if(diff.TotalHours > 22)
        {
        }
    }

    public static IEnumerator FirstLogin()
    {
        UnityWebRequest time = UnityWebRequest.Get("http://app.dressup-api.example/api/v2/dailyLogin.php");
        yield return time.Send();

        if (time.isError)
        {
        }
        else
        {
            PlayerPrefs.SetString(lastLoginPlayerPrefsID, time.downloadHandler.text);
            PlayerPrefs.Save();
        }
        time.Dispose();
    }
}

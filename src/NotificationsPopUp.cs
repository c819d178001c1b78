/*
 * The notifications inbox. ShowAllNotifications makes one row per notification in
 * Integration.userNotifications. The server credits the rewards when it hands the notifications
 * out, so claiming a row fetches the stats, which count the top bar up to the server's amounts (a
 * stats fetch since the delivery may already show them), and removes the row; the pop-up closes
 * with the last one.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotificationsPopUp : MonoBehaviour
{
    public static NotificationsPopUp instance;

    public GameObject notificationPrefab;
    public Transform notificationsParent;

    List<GameObject> rows = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    public void ShowAllNotifications()
    {
        foreach (GameObject oldRow in rows)
        {
            Destroy(oldRow);
        }
        rows.Clear();

        foreach (Notification notification in Integration.instance.userNotifications)
        {
            GameObject row = Instantiate(notificationPrefab, notificationsParent);
            row.SetActive(true);
            rows.Add(row);
            NotificationElement element = row.GetComponent<NotificationElement>();
            element.titleText.text = notification.title;
            element.bodyText.text = notification.body;
            Reward reward = notification.rewards;
            element.rewardText.text = reward == null ? string.Empty : string.Format("{0} cash  {1} diamonds", reward.sc, reward.hc);
            element.claimButton.onClick.RemoveAllListeners();
            element.claimButton.onClick.AddListener(() => Claim(reward, row));
        }
    }

    void Claim(Reward reward, GameObject row)
    {
        if (reward != null)
        {
            Integration.instance.StartCoroutine(Integration.instance.GetStatsLevels());
        }
        rows.Remove(row);
        Destroy(row);
        if (rows.Count == 0)
        {
            ScreenManager.instance.notificationsPopUp.SetActive(false);
        }
    }
}

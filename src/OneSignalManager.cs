/*
 * Wraps the OneSignal push service for the game, with a static instance that gives other code
 * access. Start initialises the SDK and subscribes this device, then reads the subscription state,
 * so the read happens after setup. PostNotification schedules a push to the current device. Both
 * of its callbacks and GetId report their status in GlobalManager's debug text.
 */
using System;
using System.Collections.Generic;
using OneSignalPush.MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class OneSignalManager : MonoBehaviour {
  public static OneSignalManager instance;
  public string id;
  private static string oneSignalDebugMessage;

  void Awake() {
    instance = this;
  }

  void Start() {
    OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID").HandleNotificationOpened(HandleNotificationOpened).EndInit();
    OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    OneSignal.RegisterForPushNotifications();
    OneSignal.SetSubscription(true);
    GetId();
  }

  /// <summary>
  /// Copies the device's OneSignal user id into the id field. It also shows the permission status,
  /// user id and subscribed flag in the debug text.
  /// </summary>
  void GetId() {
    var idStatus = OneSignal.GetPermissionSubscriptionState();
    GlobalManager.instance.debugText.text = "onesignal id: " + idStatus.permissionStatus.status + " " + idStatus.subscriptionStatus.userId + " " + idStatus.subscriptionStatus.subscribed; 
    id = idStatus.subscriptionStatus.userId;
  }

  /// <summary>
  /// Tags the device with the given user id as a string, so 42 becomes "42".
  /// </summary>
  public void SendTagId(int id) {
    OneSignal.SendTag("user_id", id.ToString());
  }

  private static void HandleNotificationOpened(OSNotificationOpenedResult result) {
  }

  public void PostNotification(int secondsTillResults, string collapseId, string message) {
    Dictionary<string, object> postNotification = new Dictionary<string, object>();
    postNotification ["contents"] = new Dictionary<string, string>() { { "en", message} };
    postNotification ["include_player_ids"] = new List<string> { OneSignal.GetPermissionSubscriptionState().subscriptionStatus.userId } ;
    if (collapseId != null) {
      postNotification ["collapse_id"] = collapseId;
    }

    // The send time is now plus secondsTillResults in UTC, formatted with the "U" pattern. For
    // 3600, the push is due one hour after the call.
    var time = System.DateTime.Now.ToUniversalTime().AddSeconds(secondsTillResults).ToString("U");
    postNotification ["send_after"] = time;
    OneSignal.PostNotification(postNotification, (Dictionary<string, object> responseSuccess) => {
      oneSignalDebugMessage = (time + " Notification posted successful!.\n" + Json.Serialize(responseSuccess));
      GlobalManager.instance.debugText.text = oneSignalDebugMessage;
    }, (Dictionary<string, object> responseFailure) => {
      oneSignalDebugMessage = (time + " Notification failed to post:\n" + Json.Serialize(responseFailure));
      GlobalManager.instance.debugText.text = oneSignalDebugMessage;
    });
  }

  public void ClearNotifications() {
    OneSignal.ClearOneSignalNotifications();
  }
}

// Stand-in for the OneSignal 2.x push SDK (service not available here): a local push service that gives this device
// an id (kept in a file under Application.persistentDataPath), keeps the tags and the posted notifications.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class OneSignal {
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
    public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

    public enum OSInFocusDisplayOption { Notification }

    // What the service holds, readable by tests.
    public static Dictionary<string, string> Tags = new Dictionary<string, string>();
    public static List<Dictionary<string, object>> Notifications = new List<Dictionary<string, object>>();

    private static bool subscribed;
    private static string memoryId;

    public static OSInFocusDisplayOption inFocusDisplayType { get; set; }

    public class UnityBuilder {
        public UnityBuilder HandleNotificationOpened(NotificationOpened handler) {
            return this;
        }

        public void EndInit() {
        }
    }

    /// <summary>
    /// The app id is ignored in this stub; the real SDK registers the device with the OneSignal
    /// service for that app.
    /// </summary>
    public static UnityBuilder StartInit(string appId) {
        return new UnityBuilder();
    }

    public static void RegisterForPushNotifications() {
    }

    public static void SetSubscription(bool enable) {
        subscribed = enable;
    }

    public static void SendTag(string key, string value) {
        Tags[key] = value;
    }

    // Clears the notifications shown in the device's tray; the stand-in shows none, so the posted ones stay.
    public static void ClearOneSignalNotifications() {
    }

    /// <summary>
    /// Nothing is sent and onSuccess runs at once; the real SDK posts to the OneSignal server and
    /// can call onFailure.
    /// </summary>
    public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess onSuccess, OnPostNotificationFailure onFailure) {
        Notifications.Add(data);
        onSuccess(new Dictionary<string, object> { { "id", Guid.NewGuid().ToString() } });
    }

    public static OSPermissionSubscriptionState GetPermissionSubscriptionState() {
        OSPermissionSubscriptionState state = new OSPermissionSubscriptionState();
        // Permission is always reported as authorized here; on a device, the real state depends on
        // the user's choice.
        state.permissionStatus = new OSPermissionState { status = OSNotificationPermission.Authorized };
        state.subscriptionStatus = new OSSubscriptionState { subscribed = subscribed, userId = DeviceId() };
        return state;
    }

    private static string DeviceId() {
        string folder = Application.persistentDataPath;
        if (string.IsNullOrEmpty(folder)) {
            return memoryId ?? (memoryId = Guid.NewGuid().ToString());
        }
        string file = Path.Combine(folder, "onesignal_id.txt");
        if (!File.Exists(file)) {
            Directory.CreateDirectory(folder);
            File.WriteAllText(file, Guid.NewGuid().ToString());
        }
        return File.ReadAllText(file);
    }
}

public class OSNotificationOpenedResult { }

public enum OSNotificationPermission { Authorized }

public class OSPermissionState {
    public OSNotificationPermission status;
}

public class OSSubscriptionState {
    public bool subscribed;
    public string userId;
}

public class OSPermissionSubscriptionState {
    public OSPermissionState permissionStatus;
    public OSSubscriptionState subscriptionStatus;
}

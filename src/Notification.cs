/*
 * Serializable notification with an id, type, title, body, image and rewards.
 */
using UnityEngine;

[System.Serializable]
public class Notification {
    public int notification_id { get; set; }
    public string type { get; set; }
    public string title { get; set; }
    public string body { get; set; }
    public string img { get; set; }
    public Reward rewards { get; set; }
    /// <summary>
    /// Sets every property except notification_id, which stays 0. The parameterless constructor
    /// below leaves all properties at their defaults.
    /// </summary>
    public Notification(string type, string title, string body, string img, Reward rewards)
    {
        this.type = type;
        this.title = title;
        this.body = body;
        this.img = img;
        this.rewards = rewards;
    }

    public Notification()
    {
    }
}

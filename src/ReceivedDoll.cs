/*
 * Data for a received doll: its id, image, share link and share text.
 */
using UnityEngine;
[System.Serializable]
public class ReceivedDoll
{
    public int id { get; set; }
    public string img_doll { get; set; }
    public string share_url { get; set; }
    public string share_text { get; set; }
}

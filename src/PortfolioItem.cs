/*
 * Serializable challenge entry with a save id, submission, thumbnail, background and doll images,
 * a like count and result text.
 */
using UnityEngine;

[System.Serializable]
public class PortfolioItem  {
    public int save_id { get; set; }

    public string img_submission { get; set; }
    public string img_submission_thumb { get; set; }
    public string img_background { get; set; }
    public string img_doll { get; set; }
    public int likes { get; set; }
    public string result { get; set; }
}

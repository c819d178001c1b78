/*
 * Describes one outfit item from a server reply; nullable numbers let a missing id, body, category
 * or size stay null instead of becoming zero.
 */
using System;

[Serializable]
public class AvatarItem
{
    public int? id { get; set; }
    public int? body_id { get; set; }
    public int? category_id { get; set; }
    public string thumb { get; set; }
    public string img { get; set; }
    public float? width { get; set; }
    public float? height { get; set; }
    public string color { get; set; }
    public Coordinates coordinates { get; set; }
}

[Serializable]
public class Coordinates
{
    public float pos_x { get; set; }
    public float pos_y { get; set; }
}

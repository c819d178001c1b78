/*
 * Serializable data record for one doll: its ids, image references, size, item list and profile
 * fields such as country, title and links. The numeric fields are nullable, so absent values stay
 * null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Doll
{
    public int? doll_id { get; set; }
    public string doll_name { get; set; }
    public int? body_id { get; set; }
    public string img_doll { get; set; }
    public string img_head { get; set; }
    public string img_default { get; set; }

    public int? width { get; set; }
    public int? height { get; set; }
    /// <summary>
    /// Not initialized here, so it is null until assigned.
    /// </summary>
    public List<Item> items { get; set; }
    public string img_head_circular { get; set; }
    public string country { get; set; }
    public string title { get; set; }
    public string url_blog { get; set; }
    public string url_youtube { get; set; }
    public string url_instagram { get; set; }
    public string url_flag { get; set; }
}

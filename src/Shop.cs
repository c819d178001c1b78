/*
 * Plain data for one shop: its id, name and url.
 */
using UnityEngine;

public class Shop
{
    public int shopId { get; set; }
    public string shopName { get; set; }
    public string url { get; set; }
}

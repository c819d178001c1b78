using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Item {
    public int item_id { get; set; }
    public int bodyId { get; set; }
    public int categoryId { get; set; }
    public string image { get; set; }
    public string thumbnailurl { get; set; }
    public int width { get; set; }
    public int height { get; set; }
    public double x { get; set; }
    public double y { get; set; }
    public int softCurrency { get; set; }
    public int hardCurrency { get; set; }
    public int level { get; set; }
    public int sortingValue { get; set; }
    public int collectionId { get; set; }
    public bool locked;
    public bool lockImageEnabled;
    public string lockText;
    public enum LockSprite { hcLock, scLock, xpLock };
    public LockSprite spriteState;
    public bool owned;
}

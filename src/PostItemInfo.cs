/// <summary>
/// Item placement payload built from an ItemInfo. It sends the item's layerId as z alongside its id
/// and coordinates.
/// </summary>
[System.Serializable]
public class PostItemInfo {
    public int item_id;
    public double x;
    public double y;
    public int z;

    public PostItemInfo(ItemInfo info) {
        item_id = info.itemId;
        x = info.xCord;
        y = info.yCord;
        z = info.layerId;
    }
}

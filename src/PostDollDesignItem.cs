/// <summary>
/// Design item payload whose coordinates and size are nullable, so each one can be absent.
/// </summary>
[System.Serializable]
public class PostDollDesignItem
{
    public double? xCord;
    public double? yCord;
    public int itemId;
    public double? width;
    public double? height;
}

/// <summary>
/// Holds one store collection's id, name, store id, level, colour string and the strings named as
/// banner, logo, background and thumbnail URLs.
/// </summary>
public class Collection
{
    public int collectionId { get; set; }
    public string collectionName { get; set; }
    public int storeId { get; set; }
    public string url_banner { get; set; }
    public int level { get; set; }
    public string url_logo { get; set; }
    public string url_background { get; set; }
    public string url_thumbnail { get; set; }
    public string color { get; set; }
}

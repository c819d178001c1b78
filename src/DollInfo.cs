/*
 * Plain data component for one doll: id, width and height are nullable, so they can stay unset.
 */
using UnityEngine;

public class DollInfo : MonoBehaviour
{
    public int? id;
    public string nameTo;
    public int bodyId;
    public string thumbnailUrl;
    public string dollUrl;
    public int? width;
    public int? height;
}

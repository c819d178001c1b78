// Stand-in for TextMesh Pro's TMPro.TextMeshProUGUI (package not available here): only the type is used.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic { }
}

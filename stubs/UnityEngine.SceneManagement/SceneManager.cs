// Stand-in for Unity's UnityEngine.SceneManagement (engine not available here): src imports the namespace
// but uses none of it, so it holds only an empty SceneManager.
namespace UnityEngine.SceneManagement
{
    public class SceneManager { }
}

// Stand-in for Unity's UnityEngine.SceneManagement namespace (the scripts only import it).
namespace UnityEngine.SceneManagement
{
    public class SceneManager { }
}

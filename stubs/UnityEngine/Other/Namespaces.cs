// Engine stand-in: namespaces the game's files import without calling anything in them.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.Assertions
{
    public static class Assert { }
}

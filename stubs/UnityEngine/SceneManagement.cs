// Stand-in for UnityEngine.SceneManagement (SceneManager) and UnityEngine.Serialization (FormerlySerializedAs).
using System;

namespace UnityEngine.SceneManagement
{
    /// <summary>Scene loading: a reload of the start at the end of the frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Runtime.s_LoadRequested = true;
        public static void LoadScene(string sceneName) => Runtime.s_LoadRequested = true;
    }
}

namespace UnityEngine.Serialization
{
    public sealed class FormerlySerializedAs : Attribute { public FormerlySerializedAs(string oldName) { } }
}

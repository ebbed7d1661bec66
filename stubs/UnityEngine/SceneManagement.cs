// Stand-in for UnityEngine.SceneManagement (SceneManager) and UnityEngine.Serialization
// (FormerlySerializedAs).
using System;

namespace UnityEngine.SceneManagement
{
    /// <summary>Scene loading: the start runs again in the next frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Runtime.s_LoadAfter = Time.frameCount + (Runtime.s_InFrame ? 0 : 1);
    }
}

namespace UnityEngine.Serialization
{
    public sealed class FormerlySerializedAs : Attribute { public FormerlySerializedAs(string oldName) { } }
}

// Stand-in for UnityEngine.Animator: keeps its parameters, has no state machine.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Animation parameters by name; a trigger stays set.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

        T Get<T>(string name) => m_Parameters.TryGetValue(name, out var v) && v is T t ? t : default;

        public void SetBool(string name, bool value) => m_Parameters[name] = value;
        public bool GetBool(string name) => Get<bool>(name);
        public void SetTrigger(string name) => m_Parameters[name] = true;
        public void SetFloat(string name, float value) => m_Parameters[name] = value;
    }
}

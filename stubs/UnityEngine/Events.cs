// Stand-in for the Unity engine's event types (UnityEngine.Events, UnityEngine.EventSystems): a plain
// stand-in. UnityEvent keeps the listeners added from code and calls them on Invoke; its listener list
// is not serialized, so Instantiate gives each clone its own empty event.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke() { foreach (var c in m_Calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (var c in m_Calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

// The game names these namespaces in using lines but uses nothing from them.
namespace UnityEngine.SceneManagement { static class NamespaceMarker { } }
namespace UnityEngine.Playables { static class NamespaceMarker { } }
namespace UnityEngine.Animations { static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms.Impl { static class NamespaceMarker { } }

// Stand-in for the Qarth framework (namespace Qarth): working replacement of the event system
// (handlers by int or enum key) and of the log.
using System;
using System.Collections.Generic;

namespace Qarth
{
    public delegate void OnEvent(int key, params object[] param);

    public enum EngineEventID
    {
        OnApplicationPauseChange = 1,
        OnApplicationFocusChange,
    }

    public class EventSystem : TSingleton<EventSystem>
    {
        readonly Dictionary<int, List<OnEvent>> m_Handlers = new Dictionary<int, List<OnEvent>>();

        public void Register<T>(T key, OnEvent fun) where T : IConvertible
        {
            int k = key.ToInt32(null);
            if (!m_Handlers.TryGetValue(k, out var list)) m_Handlers[k] = list = new List<OnEvent>();
            if (!list.Contains(fun)) list.Add(fun);
        }

        public void UnRegister<T>(T key, OnEvent fun) where T : IConvertible
        {
            if (m_Handlers.TryGetValue(key.ToInt32(null), out var list)) list.Remove(fun);
        }

        /// <summary>Calls the key's handlers in the order they registered.</summary>
        public void Send<T>(T key, params object[] param) where T : IConvertible
        {
            int k = key.ToInt32(null);
            if (!m_Handlers.TryGetValue(k, out var list)) return;
            foreach (var h in list.ToArray()) h(k, param);
        }
    }

    public enum LogLevel { INFO, WARN, ERROR }

    /// <summary>Log to the engine's Debug; below Level is dropped. args, when given, format msg.</summary>
    public static class Log
    {
        public static LogLevel Level = LogLevel.INFO;
        public static void i(object msg, params object[] args) { if (Level <= LogLevel.INFO) UnityEngine.Debug.Log(Text(msg, args)); }
        public static void w(object msg, params object[] args) { if (Level <= LogLevel.WARN) UnityEngine.Debug.LogWarning(Text(msg, args)); }
        public static void e(object msg, params object[] args) { UnityEngine.Debug.LogError(Text(msg, args)); }
        static string Text(object msg, object[] args)
        {
            string s = msg == null ? "Null" : msg.ToString();
            return args != null && args.Length > 0 ? string.Format(s, args) : s;
        }
    }
}

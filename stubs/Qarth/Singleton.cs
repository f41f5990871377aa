// Stand-in for the Qarth framework (namespace Qarth): working replacement of its singletons,
// the application manager base and the module base.
using System;
using System.Linq;
using UnityEngine;

namespace Qarth
{
    /// <summary>A plain singleton, created on first use.</summary>
    public abstract class TSingleton<T> where T : TSingleton<T>
    {
        static T s_Instance;
        static TSingleton() { UnityEngine.Engine.resetting += () => s_Instance = null; }
        public static T S
        {
            get
            {
                if (s_Instance == null) s_Instance = (T)Activator.CreateInstance(typeof(T), true);
                return s_Instance;
            }
        }
    }

    /// <summary>Names the GameObject path ("[App]/ApplicationMgr") that TMonoSingleton.S creates.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TMonoSingletonAttribute : Attribute
    {
        internal readonly string m_Path;
        public TMonoSingletonAttribute(string path) { m_Path = path; }
    }

    public static class MonoSingleton
    {
        public static bool isApplicationQuit;
    }

    /// <summary>
    /// S: the instance that Awoke first, else one found in the scene, else a new GameObject (named
    /// by [TMonoSingleton(path)], parents created, or by the type name) with the component added.
    /// OnSingletonInit runs once per instance, on its first access through S.
    /// </summary>
    public abstract class TMonoSingleton<T> : MonoBehaviour where T : TMonoSingleton<T>
    {
        static T s_Instance;
        static bool s_Inited;

        public static T S
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Inited = false;
                    s_Instance = FindObjectOfType<T>() ?? Create();
                }
                if (!s_Inited)
                {
                    s_Inited = true;
                    s_Instance.OnSingletonInit();
                }
                return s_Instance;
            }
        }

        static T Create()
        {
            var attr = (TMonoSingletonAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(TMonoSingletonAttribute));
            Transform parent = null;
            foreach (var part in (attr != null ? attr.m_Path : typeof(T).Name).Split('/'))
            {
                Transform t = parent == null ? Engine.Roots.FirstOrDefault(r => r.gameObject.name == part) : parent.Find(part);
                if (t == null)
                {
                    t = new GameObject(part).transform;
                    if (parent != null) t.SetParent(parent, false);
                }
                parent = t;
            }
            return parent.gameObject.AddComponent<T>();
        }

        public virtual void OnSingletonInit() { }

        protected virtual void Awake()
        {
            if (s_Instance == null) { s_Instance = (T)this; s_Inited = false; }
        }

        protected virtual void OnApplicationQuit() { MonoSingleton.isApplicationQuit = true; }
    }

    /// <summary>Start runs InitThirdLibConfig, InitAppEnvironment, StartGame; pause and focus go out as engine events.</summary>
    public abstract class AbstractApplicationMgr<T> : TMonoSingleton<T> where T : TMonoSingleton<T>
    {
        protected abstract void InitThirdLibConfig();
        protected abstract void InitAppEnvironment();
        protected abstract void StartGame();

        protected virtual void Start()
        {
            InitThirdLibConfig();
            InitAppEnvironment();
            StartGame();
        }

        protected virtual void OnApplicationPause(bool pause) { EventSystem.S.Send(EngineEventID.OnApplicationPauseChange, pause); }
        protected virtual void OnApplicationFocus(bool focus) { EventSystem.S.Send(EngineEventID.OnApplicationFocusChange, focus); }
    }

    /// <summary>A module is a component: adding it to a GameObject runs OnComAwake (in its Awake).</summary>
    public abstract class AbstractModule : MonoBehaviour
    {
        protected virtual void OnComAwake() { }
        protected virtual void Awake() { OnComAwake(); }
    }
}

// Stand-in for the Qarth framework (namespace Qarth): working replacement of the UI manager.
// Panels are registered by UIID to a prefab resource name (UIDataTable.SetData); UIMgr instantiates
// the prefab under the UI root and runs the panel's life cycle. Panels that share a prefab are one
// panel. Top panels stay above the others; a dependent panel opens above its owner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Qarth
{
    public enum EngineUI { MaskPanel = 1000000 }

    /// <summary>The engine's blank mask panel (EngineUI.MaskPanel).</summary>
    public class MaskPanel : AbstractPanel { }

    public static class UIDataTable
    {
        static readonly Dictionary<int, string> s_Prefabs = new Dictionary<int, string>();
        /// <summary>Registers the prefab resource that opening uiID instantiates.</summary>
        public static void SetData<T>(T uiID, string prefabName) where T : IConvertible { s_Prefabs[uiID.ToInt32(null)] = prefabName; }
        public static string Get(int uiID)
        {
            if (uiID == (int)EngineUI.MaskPanel) return "MaskPanel";
            s_Prefabs.TryGetValue(uiID, out var name);
            return name;
        }
    }

    public class UIRoot : MonoBehaviour
    {
        public Camera uiCamera;
    }

    public class UIMgr : TMonoSingleton<UIMgr>
    {
        readonly List<AbstractPanel> m_Panels = new List<AbstractPanel>();
        UIRoot m_UIRoot;

        public UIRoot uiRoot
        {
            get
            {
                if (m_UIRoot == null)
                {
                    var go = new GameObject("UIRoot");
                    go.transform.SetParent(transform, false);
                    m_UIRoot = go.AddComponent<UIRoot>();
                    var cam = new GameObject("UICamera");
                    cam.transform.SetParent(go.transform, false);
                    m_UIRoot.uiCamera = cam.AddComponent<Camera>();
                }
                return m_UIRoot;
            }
        }

        public void OpenPanel<T>(T uiID, params object[] args) where T : IConvertible { Open(uiID.ToInt32(null), false, null, null, args); }

        public void OpenTopPanel<T>(T uiID, Action<AbstractPanel> listener = null, params object[] args) where T : IConvertible
        {
            Open(uiID.ToInt32(null), true, null, listener, args);
        }

        public void ClosePanelAsUIID<T>(T uiID) where T : IConvertible
        {
            var p = Find(uiID.ToInt32(null));
            if (p != null) Close(p);
        }

        /// <summary>The open panel of uiID, or null.</summary>
        public AbstractPanel FindPanel<T>(T uiID) where T : IConvertible { return Find(uiID.ToInt32(null)); }

        /// <summary>Whether a shown panel, not one of its dependents, is above uiID's open panel.</summary>
        public bool HasTopPanelInScene<T>(T uiID) where T : IConvertible
        {
            var p = Find(uiID.ToInt32(null));
            if (p == null) return false;
            for (int i = m_Panels.IndexOf(p) + 1; i < m_Panels.Count; i++)
                if (m_Panels[i].gameObject.activeSelf && !p.m_Depends.Contains(m_Panels[i])) return true;
            return false;
        }

        AbstractPanel Find(int id)
        {
            m_Panels.RemoveAll(p => p == null);
            string name = UIDataTable.Get(id);
            return name == null ? null : m_Panels.Find(p => p.m_PrefabName == name);
        }

        internal AbstractPanel Open(int id, bool top, AbstractPanel owner, Action<AbstractPanel> listener, object[] args)
        {
            var panel = Find(id);
            if (panel != null) m_Panels.Remove(panel);
            else
            {
                string name = UIDataTable.Get(id);
                if (name == null) { Log.e("UIMgr: no panel registered for UIID " + id); return null; }
                GameObject go;
                if (id == (int)EngineUI.MaskPanel)
                {
                    go = new GameObject(name);
                    go.transform.SetParent(uiRoot.transform, false);
                    go.AddComponent<MaskPanel>();
                }
                else
                {
                    var prefab = Resources.Load(name) as GameObject;
                    if (prefab == null) { Log.e("UIMgr: no prefab " + name + " for UIID " + id); return null; }
                    go = Instantiate(prefab, uiRoot.transform);
                    go.name = name;
                }
                panel = go.GetComponent<AbstractPanel>();
                if (panel == null) { Log.e("UIMgr: prefab " + name + " holds no panel"); Destroy(go); return null; }
                panel.m_PrefabName = name;
                panel.m_IsTop = top || (owner != null && owner.m_IsTop);
            }
            int at = m_Panels.Count;
            if (!panel.m_IsTop) { at = m_Panels.FindIndex(p => p.m_IsTop); if (at < 0) at = m_Panels.Count; }
            m_Panels.Insert(at, panel);
            foreach (var p in m_Panels) p.transform.SetAsLastSibling();
            if (owner != null && !owner.m_Depends.Contains(panel)) owner.m_Depends.Add(panel);
            panel.DoOpen(args);
            listener?.Invoke(panel);
            return panel;
        }

        internal void Close(AbstractPanel panel)
        {
            if (m_Panels.Remove(panel)) panel.DoClose();
        }
    }
}

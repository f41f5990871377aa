// Stand-in for the Qarth framework (namespace Qarth): working replacement of the panel bases.
// Life cycle: OnUIInit once; on every open OnOpen then OnPanelOpen(args); close runs OnClose, closes
// the dependents, releases the panel's events, BeforDestroy, then destroys the panel object.
// AbstractAnimPanel adds a show and a hide animation of ANIM_TIME seconds (Timer).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Qarth
{
    public class AbstractPanel : MonoBehaviour
    {
        internal string m_PrefabName;
        internal bool m_IsTop, m_Closed;
        bool m_Inited;
        internal readonly List<AbstractPanel> m_Depends = new List<AbstractPanel>();
        readonly List<KeyValuePair<int, OnEvent>> m_Events = new List<KeyValuePair<int, OnEvent>>();

        protected virtual void OnUIInit() { }
        protected virtual void OnOpen() { }
        protected virtual void OnPanelOpen(params object[] args) { }
        protected virtual void OnClose() { }
        protected virtual void BeforDestroy() { }
        public virtual void OnBecomeHide() { }
        public virtual void OnBecomeShow() { }
        internal virtual void OnShowBegin() { }

        internal void DoOpen(object[] args)
        {
            ShowSelfPanel();
            if (!m_Inited) { m_Inited = true; OnUIInit(); }
            OnOpen();
            OnPanelOpen(args);
            OnShowBegin();
        }

        internal void DoClose()
        {
            m_Closed = true;
            OnClose();
            foreach (var d in m_Depends.ToArray()) d.CloseSelfPanel();
            m_Depends.Clear();
            foreach (var e in m_Events) EventSystem.S.UnRegister(e.Key, e.Value);
            m_Events.Clear();
            BeforDestroy();
            Destroy(gameObject);
        }

        public void CloseSelfPanel() { if (!m_Closed) UIMgr.S.Close(this); }

        public void HideSelfPanel()
        {
            if (m_Closed || !gameObject.activeSelf) return;
            gameObject.SetActive(false);
            m_Depends.RemoveAll(d => d.m_Closed);
            foreach (var d in m_Depends.ToArray()) d.HideSelfPanel();
            OnBecomeHide();
        }

        public void ShowSelfPanel()
        {
            if (m_Closed || gameObject.activeSelf) return;
            gameObject.SetActive(true);
            m_Depends.RemoveAll(d => d.m_Closed);
            foreach (var d in m_Depends.ToArray()) d.ShowSelfPanel();
            OnBecomeShow();
        }

        /// <summary>Opens uiID above this panel; it closes with this panel.</summary>
        public void OpenDependPanel<T>(T uiID, params object[] args) where T : IConvertible
        {
            if (!m_Closed) UIMgr.S.Open(uiID.ToInt32(null), m_IsTop, this, null, args);
        }

        public void CloseDependPanel<T>(T uiID) where T : IConvertible { UIMgr.S.ClosePanelAsUIID(uiID); }

        /// <summary>Registers with the EventSystem until this panel closes.</summary>
        protected void RegisterEvent<T>(T key, OnEvent fun) where T : IConvertible
        {
            var e = new KeyValuePair<int, OnEvent>(key.ToInt32(null), fun);
            if (m_Closed || m_Events.Contains(e)) return;
            m_Events.Add(e);
            EventSystem.S.Register(e.Key, fun);
        }
    }

    public class AbstractAnimPanel : AbstractPanel
    {
        public const float ANIM_TIME = 0.2f;
        int m_Anim;
        bool m_Hiding;

        protected virtual void OnPanelShowComplete() { }
        protected virtual void OnPanelHideBegin() { }
        protected virtual void OnPanelHideComplete() { }

        internal override void OnShowBegin()
        {
            m_Hiding = false;
            Play(OnPanelShowComplete);
        }

        /// <summary>Plays the hide animation; at its end the panel is hidden and OnPanelHideComplete runs.</summary>
        public void HideSelfWithAnim()
        {
            if (m_Closed || m_Hiding) return;
            m_Hiding = true;
            OnPanelHideBegin();
            Play(() => { HideSelfPanel(); OnPanelHideComplete(); });
        }

        void Play(Action done)
        {
            int anim = ++m_Anim;
            Timer.S.Post2Scale(_ => { if (anim == m_Anim && !m_Closed) done(); }, ANIM_TIME);
        }
    }
}

/*
 * Shows or hides a red dot image. StartChecker sets the first state from a checker delegate, then
 * listens on EventSystem.S for one event that shows the dot and another that hides it, until the
 * next StartChecker or destruction.
 */
using System;
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class RedPoint : MonoBehaviour
    {
        public delegate bool RedPointChecker();

        [SerializeField]
        private Image m_RedPoint;
        [SerializeField]
        private Text m_TxtCount;

        private int m_EnableEventID;
        private int m_DisableEventID;

        private RedPointChecker m_Checker;

        public void StartChecker<T>(T enableEvent, T disableEvent, RedPointChecker checker) where T : IConvertible
        {
            //先反注册之前的事件
            UnRegisterEvent();

            if(m_RedPoint == null)
            {
                // Falls back to an Image on the same object when none was assigned.
                m_RedPoint = this.GetComponent<Image>();
            }
            
            // Both events are turned into integer IDs, so enum values can be passed.
            m_EnableEventID = enableEvent.ToInt32(null);
            m_DisableEventID = disableEvent.ToInt32(null);
            m_Checker = checker;

            UpdateUI();

            EventSystem.S.Register(m_EnableEventID, OnEventEnableCallback);
            EventSystem.S.Register(m_DisableEventID, OnEventDisableCallback);
        }

        protected void OnDestroy()
        {
            UnRegisterEvent();
        }

        private void UnRegisterEvent()
        {
            // IDs start at zero, so before the first StartChecker nothing is unregistered.
            if(m_EnableEventID > 0)
            {
                EventSystem.S.UnRegister(m_EnableEventID, OnEventEnableCallback);
            }

            if (m_DisableEventID > 0)
            {
                EventSystem.S.UnRegister(m_DisableEventID, OnEventDisableCallback);
            }
        }

        private void UpdateUI()
        {
            // Without a checker the dot starts hidden.
            if(m_Checker == null)
            {
                m_RedPoint.gameObject.SetActive(false);
                return;
            }

            m_RedPoint.gameObject.SetActive(m_Checker.Invoke());
        }

        private void OnEventEnableCallback(int key, params object[] args)
        {
            // Events set the dot directly without asking the checker again; key and args are
            // ignored.
            m_RedPoint.gameObject.SetActive(true);
        }

        private void OnEventDisableCallback(int key, params object[] args)
        {
            m_RedPoint.gameObject.SetActive(false);
        }
    }
}

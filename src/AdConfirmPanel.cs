/*
 * Confirmation dialog shown before a rewarded video. It takes an Action as its first open argument
 * and runs it when OK is pressed. On OK it also stores in PlayerPrefs whether the "always" toggle
 * was on, so that callers can skip the dialog later. Close, mask, cancel and OK all end in
 * CloseSelf, which plays a click and starts the hide animation. The panel closes only when the
 * hide completes, and it drops the callback at that point.
 */
using System;
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class AdConfirmPanel : AbstractAnimPanel
    {
        [SerializeField] private Text m_TxtTitle;
        [SerializeField] private Text m_TxtDesc;

        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnCloseMask;
        [SerializeField] private Button m_BtnOk;
        [SerializeField] private Button m_BtnCancel;
        [SerializeField] private Toggle m_ToggleAlways;

        /// <summary>
        /// Only the toggle's change event sets this, so it keeps its last value until the toggle
        /// fires again.
        /// </summary>
        private bool m_Always;

        public Action adCallback;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_TxtTitle.text = TDLanguageTable.Get("Watch_Ad_Title");
            m_TxtDesc.text = TDLanguageTable.Get("Watch_Ad_Des");
            m_BtnClose.onClick.AddListener(CloseSelf);
            m_BtnCloseMask.onClick.AddListener(CloseSelf);
            m_BtnCancel.onClick.AddListener(CloseSelf);
            m_BtnOk.onClick.AddListener(OnClickOk);
            m_ToggleAlways.onValueChanged.AddListener(OnToggleRecord);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            if (args!=null && args.Length !=0)
            {
                // The `as` cast turns a first argument that is not an Action into null, and OK
                // then only closes. With no arguments, the field keeps whatever it held, which
                // OnPanelHideComplete has already cleared.
                this.adCallback = args[0] as Action;
            }
        }

        protected override void OnClose()
        {
            base.OnClose();
        }
        
        protected override void BeforDestroy()
        {
            base.BeforDestroy();
            m_BtnClose.onClick.RemoveAllListeners();
            m_BtnCloseMask.onClick.RemoveAllListeners();
            m_BtnCancel.onClick.RemoveAllListeners();
            m_BtnOk.onClick.RemoveAllListeners();
            m_ToggleAlways.onValueChanged.RemoveAllListeners();
        }

        private void CloseSelf()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound);
            HideSelfWithAnim();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            // Clearing here covers the close, mask and cancel paths, so a dismissed dialog never
            // runs the video action.
            adCallback = null;
            CloseSelfPanel();
        }
        
        private void OnClickOk()
        {
            if (m_Always)
            {
                TMonoSingleton<DataAnalysisMgr>.S.CustomEventLifeCircleSingle(Define.UPGRADE_ALWAYS_AD);
            }
            // This is written on every OK, so confirming with the toggle off resets the key to 0.
            // CubeUpdatePanel treats 1 as "skip this dialog".
            PlayerPrefs.SetInt(Define.UPGRADE_NO_ADPOPUP_SAVEKEY, m_Always ? 1 : 0);
            // 调用广告回调
            if (adCallback != null)
            {
                
                adCallback();
                // Clearing right after the call stops a second OK tap, made before the hide
                // finishes, from running the action twice.
                adCallback = null;
            }
            CloseSelf();
        }
        
        private void OnToggleRecord(bool isOn)
        {
            m_Always = isOn;
        }
    }
}

/*
 * Builds one day entry per sign-in table row, marks the days already signed, enables signing only
 * when the sign-in state allows it, and pays a successful sign in diamonds.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Week sign-in: the TDSignIn rows with their diamond rewards; signing today grants that day's row.
    /// </summary>
    public class SignPanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnSign;
        [SerializeField] private Transform m_DayRoot;
        [SerializeField] private Text m_DayTemplate;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnSign.onClick.AddListener(OnClickSign);
            // Hidden so that only its clones appear as days.
            m_DayTemplate.gameObject.SetActive(false);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            OpenDependPanel(EngineUI.MaskPanel);
            RefreshUI();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        private void RefreshUI()
        {
            WeekSignState state = SignSystem.S.weekSignState;
            // The day list is cleared and rebuilt on each refresh, so signing again redraws every
            // row.
            m_DayRoot.RemoveAllChild();
            foreach (TDSignIn row in TDSignInTable.dataList)
            {
                Text day = Instantiate(m_DayTemplate, m_DayRoot);
                day.gameObject.SetActive(true);
                // Rows up to signedCount show a check mark and later rows show their reward; with
                // signedCount 3, ids 1 to 3 are checked and id 4 shows its reward.
                day.text = row.id <= state.signedCount ? "√" : row.reward.ToString();
            }
            m_BtnSign.interactable = state.isSignAble;
        }

        private void OnClickSign()
        {
            AudioMgr.S.PlaySound(Define.AUDIO_EFFECT_CLICK);
            // Sign returns the day that was signed, and a value of zero or less means nothing was
            // signed.
            int day = SignSystem.S.weekSignState.Sign();
            if (day > 0)
            {
                // The reward comes from the table row for the day that was returned, and only
                // after it is paid does the list redraw to show the new check.
                GameData.data.m_PlayerData.AddDiamond(TDSignInTable.GetData(day).reward);
                RefreshUI();
            }
        }

        private void OnClickClose()
        {
            AudioMgr.S.PlaySound(Define.AUDIO_EFFECT_CLICK);
            HideSelfWithAnim();
        }
    }
}

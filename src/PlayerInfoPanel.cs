/*
 * Shows the player's level and exp as a percentage and redraws them when exp or level changes; the
 * close button hides the panel with its animation, and the panel then closes itself.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Player level and exp, refreshed as they change.
    /// </summary>
    public class PlayerInfoPanel : AbstractAnimPanel
    {
        [SerializeField] private Text m_TxtLevel;
        [SerializeField] private Text m_TxtExp;
        [SerializeField] private Button m_BtnClose;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
            RegisterEvent(EventID.OnExpAdd, OnPlayerChange);
            RegisterEvent(EventID.OnLevelAdd, OnPlayerChange);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            RefreshUI();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            // This runs after the HideSelfWithAnim started in OnClickClose, so the panel closes
            // only once its animation is done.
            CloseSelfPanel();
        }

        private void OnPlayerChange(int key, params object[] param)
        {
            RefreshUI();
        }

        private void RefreshUI()
        {
            PlayerData player = GameData.data.m_PlayerData;
            m_TxtLevel.text = player.level.ToString();
            // The exp value is scaled to a percentage and rounded down, so 0.456 becomes 45.6,
            // then 45, then "45%".
            m_TxtExp.text = Mathf.FloorToInt(player.GetExpValue() * 100) + "%";
        }

        private void OnClickClose()
        {
            AudioMgr.S.PlaySound(Define.AUDIO_EFFECT_CLICK);
            HideSelfWithAnim();
        }
    }
}

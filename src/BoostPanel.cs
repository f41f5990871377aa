/*
 * Panel that sells boost time, either for a rewarded video or for 3 diamonds; each success adds
 * 150 units of boost through AddBoostTime. While open it redraws the remaining boost time and a
 * row of battery icons every frame. Buttons close the panel through HideSelfWithAnim, and the
 * panel is actually closed only once the hide animation completes.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class BoostPanel : AbstractAnimPanel
    {
        [SerializeField]
        private Button m_BtnClose;

        [SerializeField]
        private Button m_BtnAD;

        [SerializeField]
        private Button m_BtnDiamond;

        [SerializeField]
        private Text m_TxtTime;

        [SerializeField]
        private GameObject[] m_Batterys;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnAD.onClick.AddListener(OnClickAD);
            m_BtnDiamond.onClick.AddListener(OnClickDiamond);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            // EngineUI.MaskPanel is opened as a dependent panel whenever this panel opens.
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            UpdateTime();
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            // Every close path through HideSelfWithAnim ends here, after the hide animation has
            // finished.
            CloseSelfPanel();
        }

        private void OnClickClose()
        {
            AudioMgr.S.PlaySound(Define.AUDIO_EFFECT_CLICK);
            HideSelfWithAnim();
        }

        private void OnClickAD()
        {
            AudioMgr.S.PlaySound(Define.AUDIO_EFFECT_CLICK);
            // The ad result arrives through AdShowResultDelegate; "Boost" is passed as the
            // placement string.
            TMonoSingleton<GameplayMgr>.S.ShowRewardVideo("Boost", AdShowResultDelegate);
        }

        private void AdShowResultDelegate(bool isShowSuccess, bool isRewardSuccess, bool isClickAd, string rewardID)
        {
            // Boost is granted only when the ad was both shown and rewarded; in any other case the
            // panel stays open and nothing changes.
            if (isShowSuccess && isRewardSuccess)
            {
                GameData.data.m_PlayerData.AddBoostTime(150);
                TSingleton<EventSystem>.S.Send(EventID.OnIncomeAdd);
                HideSelfWithAnim();
            }
        }

        private void OnClickDiamond()
        {
            AudioMgr.S.PlaySound(Define.AUDIO_EFFECT_CLICK);
            // AddDiamond is called with -3 to charge the price. Boost is granted only when that
            // call returns true.
            if (GameData.data.m_PlayerData.AddDiamond(-3))
            {
                GameData.data.m_PlayerData.AddBoostTime(150);
                TSingleton<EventSystem>.S.Send(EventID.OnIncomeAdd);
                HideSelfWithAnim();
            }
        }

        void Update()
        {
            UpdateTime();
        }

        private void UpdateTime()
        {
            if (!string.IsNullOrEmpty(GameData.data.m_PlayerData.boostEndTime))
            {
                // The value from GetLeftFromTimestamp is turned into a string and then parsed as
                // an int.
                int leftSeconds = int.Parse(GameData.data.m_PlayerData.boostEndTime.GetLeftFromTimestamp().ToString());
                m_TxtTime.text = DateFormatHelper.FormatTime(leftSeconds);
                // Each 150 s counts as one battery step. For example, 320 s gives 2 and 100 s
                // gives 0.
                int leftBattery = leftSeconds / 150;
                UpdateBattery(leftBattery);
            }
            else
            {
                m_TxtTime.text = DateFormatHelper.FormatTime(0);
                // -1 turns every battery icon off, because no index is ≤ -1.
                UpdateBattery(-1);
            }
        }

        private void UpdateBattery(int count)
        {
            // Icon i is shown when i ≤ count, so count 2 lights icons 0, 1 and 2.
            for (int i = 0; i < m_Batterys.Length; i++)
            {
                m_Batterys[i].SetActive(i <= count);
            }
        }
    }
}

/*
 * Shows the reward for time spent away and pays it out as coins. OnPanelOpen takes the time as its
 * first argument and computes the coin amount from the offline table and the merge board's income
 * per second. The player can pay diamonds for triple, or watch a rewarded ad for double, which
 * falls back to the base amount when the ad gives no reward; either path hides the panel.
 */
using DG.Tweening;
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class OfflinePanel : AbstractAnimPanel
    {
        [SerializeField] private Text m_TxtTips;
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnDouble;
        [SerializeField] private Button m_BtnTriple;
        [SerializeField] private Image m_ImgRewards;
        [SerializeField] private Text m_TxtNum;
        [SerializeField] private Text m_TxtDiamondPrice;

        /// <summary>
        /// Diamond price of the triple reward, also shown on its button.
        /// </summary>
        private int m_TriplePrice = 10; //资源模式宝石价格

        ResLoader m_Resloader;
        private BigInteger m_CurCount = new BigInteger(0);
        /// <summary>
        /// 0 means a coin reward; it is set to 0 on every open, so coin text and image are used.
        /// </summary>
        private int m_CurType = 0;
        private int m_Time = 0;

        private const string COIN_TIPS = "快来领取海量金币吧!";
        private const string DIAMOND_TIPS = "快来领取奖励吧!";

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_Resloader = ResLoader.Allocate(this.GetType().ToString());
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnDouble.onClick.AddListener(OnClickDouble);
            m_BtnTriple.onClick.AddListener(OnClickTriple);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            OpenDependPanel(EngineUI.MaskPanel);
            if (args != null && args.Length > 0)
            {
                m_Time = (int) args[0];

                m_CurType = 0;
                // Times below 9 use their own table row; larger times use row 8. Either way the
                // result is the row's revenue_multiple times income per second times the time,
                // e.g. time 3 gives row 3's multiple times income times 3.
                if (m_Time < 9)
                {
                    m_CurCount = TDOfflineTable.GetData(m_Time).revenue_multiple *
                                 DataClassHandler<GameData>.data.m_MergeData.GetInComePerSec() * m_Time;
                }
                else
                {
                    m_CurCount = TDOfflineTable.GetData(8).revenue_multiple *
                                 DataClassHandler<GameData>.data.m_MergeData.GetInComePerSec() * m_Time;
                }

                InitUI();
            }
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        private void OnClickClose()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(AudioID.Effect_Click.ToString());
            HideSelfWithAnim();
        }

        private void InitUI()
        {
            m_TxtTips.text = m_CurType == 0 ? COIN_TIPS : DIAMOND_TIPS;
            m_ImgRewards.sprite = m_Resloader.FindSprite(Define.COMMON_ATLAS,
                m_CurType == 0 ? Define.COIN_REWARDS : Define.DIAMOND_REWARDS);

            m_ImgRewards.SetNativeSize();
            m_TxtNum.text = "+" + BigIntToShortHelper.BigToShortString(m_CurCount);

            m_TxtDiamondPrice.text = m_TriplePrice.ToString();
        }

        void OnClickTriple()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(AudioID.Effect_Click.ToString());
            // Diamonds are taken first; if that fails, no coins are given and the panel stays
            // open.
            if (!DataClassHandler<GameData>.data.m_PlayerData.AddDiamond(-m_TriplePrice))
            {
                Log.e("Lack of Diamond!");
                return;
            }

            switch (m_CurType)
            {
                case 0:

                    DataClassHandler<GameData>.data.m_PlayerData.AddCoin(m_CurCount * 3);
                    break;
            }
            HideSelfWithAnim();
        }

        private void OnClickDouble()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(AudioID.Effect_Click.ToString());
            AdDisplayer
                .Builder()
                .SetForceShow(true)
                .SetOnAdShowResultCallback((bool showSuccess, bool rewardsSuccess, bool clickAd, string rewardsId) =>
                {
                    // A shown and rewarded ad pays double; a failed or skipped ad still pays the
                    // base amount.
                    if (showSuccess && rewardsSuccess)
                    {
                        switch (m_CurType)
                        {
                            case 0:
                                DataClassHandler<GameData>.data.m_PlayerData.AddCoin(m_CurCount * 2);
                                break;
                        }
                    }
                    else
                    {
                        switch (m_CurType)
                        {
                            case 0:
                                DataClassHandler<GameData>.data.m_PlayerData.AddCoin(m_CurCount);
                                break;
                        }
                    }
                    HideSelfWithAnim();
                })
                .SetPlacementID(adsplace.Reward)
                .Show(this.GetType().Name);
        }
    }
}

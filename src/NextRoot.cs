/*
 * Level-passed screen inside GamePanel. Open plays the pass sound, opens the mask and coin panel,
 * writes the level title and slides in from below. The next button gives 3 diamonds, and a draw
 * below 10 also shows an interstitial. The video button gives 6 diamonds after a successful
 * rewarded video. GiveDiamond adds the diamonds and, after the coin panel's effect, ends and
 * rebuilds the level. It then sends OnBackToMerge and closes the coin panel, mask and GamePanel.
 * Init must run before Open because m_Panel is used.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    public class NextRoot : MonoBehaviour
    {
        [SerializeField] private Text m_TxtLvl;
        [SerializeField] private Button m_BtnNext;
        [SerializeField] private Button m_BtnTri;
        [SerializeField] private Transform m_TranDiamond;
        private GamePanel m_Panel;

        private void Start()
        {
            m_BtnTri.onClick.AddListener(OnClickTri);
            m_BtnNext.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_PANEL_OPEN);
                if (RandomHelper.Range(0, 100) < 10)
                {
                    TMonoSingleton<GameplayMgr>.S.ShowInter("Inter_Next");
                }

                GiveDiamond(3);
            });
        }

        public void Init(GamePanel panel)
        {
            m_Panel = panel;
        }

        public void Open()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_LEVELPASS);
            m_Panel.OpenMask();
            Show(true);
            m_TxtLvl.text = string.Format("第 {0} 关", TMonoSingleton<LevelControl>.S.m_CurrentLevelID + 1);
            TMonoSingleton<UIMgr>.S.OpenTopPanel<UIID>(UIID.CoinTopPanel);
            EnableButton(true);
        }

        private void Show(bool show)
        {
            gameObject.SetActive(show);
            if (show)
            {
                // The screen starts 2000 units below. DOKill stops any earlier move before it
                // tweens up to 0 over 0.3 seconds.
                transform.localPosition = new Vector3(0, -2000, 0);
                transform.DOKill();
                transform.DOLocalMoveY(0, 0.3f);
            }
            else
            {
                transform.localPosition = Vector3.zero;
            }
        }

        private void OnClickTri()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_PANEL_OPEN);
            TMonoSingleton<GameplayMgr>.S.ShowRewardVideo("GamePassVideo", (isShowSuccess, isRewardSuccess, isClickAd, rewardID) =>
            {
                if (isShowSuccess && isRewardSuccess)
                {
                    GiveDiamond(6);
                }
            });
        }

        private void GiveDiamond(int num)
        {
            DataClassHandler<GameData>.data.m_PlayerData.AddDiamond(num);
            // Without the coin panel, the diamonds are still added but the level does not advance
            // here.
            if (TMonoSingleton<UIMgr>.S.GetCoinTopPanel())
            {
                // Disabling both buttons during the effect stops another tap from adding diamonds
                // again.
                EnableButton(false);
                TMonoSingleton<UIMgr>.S.GetCoinTopPanel().PlayDiamondEff(m_TranDiamond.position, 3, () =>
                {
                    // Runs only after the diamond effect completes, so the level changes once the
                    // diamonds have been shown arriving.
                    TMonoSingleton<LevelControl>.S.OverLevel();
            
                    TMonoSingleton<LevelControl>.S.CleanLevel();
            
                    TMonoSingleton<LevelControl>.S.InitLevel();
            
                    TSingleton<EventSystem>.S.Send(EventID.OnBackToMerge);

                    TMonoSingleton<UIMgr>.S.GetCoinTopPanel().CloseSelfPanel();
                    
                    m_Panel.CloseMask();
                    m_Panel.HideSelfWithAnim();
                    Show(false);
                });
            }
        }

        private void EnableButton(bool enable)
        {
            m_BtnNext.interactable = enable;
            m_BtnTri.interactable = enable;
        }
    }
}

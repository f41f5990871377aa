/*
 * Reward panel for a cube level passed as args[0]. It shows the cube's name, level and spine, and
 * takes the diamond count from TDFreeLevelTable. While the panel is open, CoinTopPanel is open as
 * a dependent panel. The get button stays hidden for DELAY_BUTTON_SHOW and then fades in. Get and
 * close only hide the panel and add no diamonds. The double button plays a rewarded video and, on
 * success, adds m_DiamondNum diamonds. It then closes both panels once the coin panel's diamond
 * effect ends.
 */
using System;
using DG.Tweening;
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class FirstMergePanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Text m_TxtLvl;
        [SerializeField] private Image m_ImgIcon;
        [SerializeField] private Button m_BtnGet;
        [SerializeField] private Button m_BtnDouble;
        [SerializeField] private Spine.Unity.SkeletonGraphic m_SpineIcon;
        [SerializeField] private Text m_TxtDiamond;
        [SerializeField] private Text m_TxtName;

        private int m_Level;
        /// <summary>
        /// Starts at 1 and keeps its previous value when the panel opens without a level argument.
        /// </summary>
        private int m_DiamondNum = 1;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnGet.onClick.AddListener(OnClickGet);
            m_BtnDouble.onClick.AddListener(OnClickDouble);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // The get button is hidden on every open so that the delayed fade-in in
            // ShowNormalButton replays each time.
            m_BtnGet.gameObject.SetActive(false);
            
            this.OpenDependPanel<UIID>(UIID.CoinTopPanel, 1); //相当于新开一个界面，但却不关闭自己
            // Re-enables both buttons, which an earlier successful video left disabled.
            EnableAllButton(true);
            this.CallWithDelay(ShowNormalButton, Define.DELAY_BUTTON_SHOW);
            
            // Without a level argument the panel still opens with the coin panel and buttons, but
            // keeps the texts and spine from before.
            if (args==null || args.Length<1)
            {
                return;
            }
            
            m_Level = (int)args[0];
            m_DiamondNum = TDFreeLevelTable.GetData(m_Level).level_Reward;
            m_TxtName.text = TDCubeTable.GetData(m_Level).cube_name;
            m_TxtLvl.text = string.Format("Lv.{0}", m_Level);
            m_TxtDiamond.text = string.Format("X {0}", m_DiamondNum);
            LoadCubeSpine(m_Level, m_SpineIcon);
        }

        protected override void OnPanelShowComplete()
        {
            base.OnPanelShowComplete();
            TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_FIRSTMERGE);
        }

        protected override void OnClose()
        {
            base.OnClose();
            this.CloseDependPanel<UIID>(UIID.CoinTopPanel);
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        private void OnClickClose()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_EFFECT_CLICK);
            HideSelfWithAnim();
        }
        
        private void OnClickGet()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_EFFECT_CLICK);
            HideSelfWithAnim();
        }

        private void OnClickDouble()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_EFFECT_CLICK);
            TMonoSingleton<GameplayMgr>.S.ShowRewardVideo("GetFirstMergeRewards", (showSuccess, rewardsSuccess, isClickAd, rewardsId) =>
            {
                // The coin panel is required because the diamond effect plays on it. Without the
                // coin panel, a successful video adds nothing and this panel stays open.
                if (showSuccess && rewardsSuccess && TMonoSingleton<UIMgr>.S.GetCoinTopPanel() != null)
                {
                    DataClassHandler<GameData>.data.m_PlayerData.AddDiamond(m_DiamondNum);
                    // Disabling both buttons while the effect runs stops another tap from adding
                    // diamonds again.
                    EnableAllButton(false);
                    TMonoSingleton<UIMgr>.S.GetCoinTopPanel().PlayDiamondEff(m_TxtDiamond.transform.parent.position, m_DiamondNum,
                        () =>
                        {
                            // The coin panel is closed directly here, before this panel's own
                            // hide. OnClose also asks to close it as a dependent panel.
                            TMonoSingleton<UIMgr>.S.GetCoinTopPanel().CloseSelfPanel();
                            HideSelfWithAnim();
                        });
                }
            });
        }

        private void EnableAllButton(bool enable)
        {
            m_BtnDouble.interactable = enable;
            m_BtnGet.interactable = enable;
        }

        private void ShowNormalButton()
        {
            m_BtnGet.gameObject.SetActive(true);
            var img = m_BtnGet.GetComponent<Image>();
            // Alpha is set to 0 first so that DOFade animates from transparent to opaque over 0.3
            // seconds.
            img.color = new Color(1, 1, 1, 0);
            img.DOFade(1, 0.3f);
        }
        
        private void LoadCubeSpine(int level, Spine.Unity.SkeletonGraphic skg)
        {
            skg.AnimationState.ClearTracks();
            skg.Skeleton.SetSkin(string.Format(Define.PLAYER_CUBE, level));
            skg.Skeleton.SetSlotsToSetupPose();
            // Only the icon gets the idle loop, because PlaySpinAnim always drives m_SpineIcon.
            if (skg == m_SpineIcon)
            {
                PlaySpinAnim((int) Cube_SpinAnimation.Idle);
            }
        }
        
        /// <summary>
        /// Unlike the CubeUpdatePanel version, this one always animates m_SpineIcon. anim is a
        /// Cube_SpinAnimation value cast to int. Merge and Drop delay onComplete by their clip
        /// length, and Idle delays it by 0.
        /// </summary>
        private void PlaySpinAnim(int anim, Action onComplete = null)
        {
            string animName = null;
            bool loop = false;
            float time = 0;
            switch (anim)
            {
                case 0:
                    break;
                case (int) Cube_SpinAnimation.Idle:
                    loop = true;
                    animName = "idle";
                    break;
                case (int) Cube_SpinAnimation.Merge:
                    animName = "merge";
                    time = m_SpineIcon.Skeleton.data.FindAnimation(animName).duration;
                    break;
                case (int) Cube_SpinAnimation.Drop:
                    animName = "drop";
                    time = m_SpineIcon.Skeleton.data.FindAnimation(animName).duration;
                    break;
            }

            m_SpineIcon.AnimationState.SetAnimation(0, animName, loop);

            if (onComplete != null)
            {
                this.CallWithDelay(()=>
                {
                    onComplete.Invoke();
                },time);
            }
        }
    }
}

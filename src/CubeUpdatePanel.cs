/*
 * Upgrade offer opened with args [cube level, position]. From the gap between the highest merged
 * level and this cube's level it picks a TDFreeCubeLevelUpTable row, m_LevelDis. Adding that row's
 * added_level gives the upgraded level, and both cubes are shown with spine skins and text. The
 * upgrade button wraps a rewarded video in an action. The action runs at once or goes through
 * AdConfirmPanel, depending on the stored PlayerPrefs flag. Only a shown and rewarded video sends
 * OnCubeUpgradeSuccess and hides the panel.
 */
using System;
using DG.Tweening;
using SydaTia.Game;
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Upgrade offer for one cube: shows the cube now and after the upgrade, and grants the upgrade
    /// only after a rewarded video, confirmed on AdConfirmPanel first.
    /// </summary>
    public class CubeUpdatePanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_ButtonClose;
        [SerializeField] private Text m_TxtNowName;
        [SerializeField] private Text m_TxtNowLevel;
        [SerializeField] private Text m_TxtNextName;
        [SerializeField] private Text m_TxtNextLevel;
        [SerializeField] private Button m_BtnUpgrade;
        
        [SerializeField] private Spine.Unity.SkeletonGraphic m_SpineNow;
        [SerializeField] private Spine.Unity.SkeletonGraphic m_SpineNext;

        /// <summary>
        /// Row key into TDFreeCubeLevelUpTable, clamped to the range 0 to 5 in OnPanelOpen.
        /// </summary>
        private int m_LevelDis;
        
        private int m_Level;
        private int m_Pos;
        
        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_ButtonClose.onClick.AddListener(OnClickClose);
            m_BtnUpgrade.onClick.AddListener(OnClickUpgrade);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // Two arguments are needed. With fewer, the fields keep their earlier values and the
            // UI is not refreshed. Each argument must be a boxed int for the casts to succeed.
            if (args != null && args.Length > 1)
            {
                // Example: max level 12 and cube level 3 give 12-4-3=5. Cube level 10 gives -2,
                // clamped to 0. Max level 20 and cube level 1 give 15, clamped to 5. Cubes far
                // below the max use a higher row.
                m_LevelDis = DataClassHandler<GameData>.data.m_MergeData.GetMaxLevel() - 4 - (int)args[0];

                if (m_LevelDis > 5)
                {
                    m_LevelDis = 5;
                }

                if (m_LevelDis < 0)
                {
                    m_LevelDis = 0;
                }

                m_Level = (int)args[0];
                m_Pos = (int)args[1];
                UpdateUI(m_Level);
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
            TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_EFFECT_CLICK);
            HideSelfWithAnim();
        }

        private void UpdateUI(int level)
        {
            LoadCubeSpine(level, m_SpineNow);
            // The upgraded level is level plus the row's added_level. The same row is read again
            // for the level text and the name below, so all three always agree.
            LoadCubeSpine(level + TDFreeCubeLevelUpTable.GetData(m_LevelDis).added_level, m_SpineNext);
            m_TxtNowLevel.text = level.ToString();
            m_TxtNextLevel.text = (level + TDFreeCubeLevelUpTable.GetData(m_LevelDis).added_level).ToString();
            m_TxtNowName.text = TDCubeTable.GetData(level).cube_name;
            m_TxtNextName.text = TDCubeTable.GetData(level + TDFreeCubeLevelUpTable.GetData(m_LevelDis).added_level).cube_name;
        }

        private void OnClickUpgrade()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_EFFECT_CLICK);
            // The action is only built here. It reads m_Level, m_LevelDis and m_Pos when the
            // reward callback fires, not when the button is tapped.
            Action showVideo = () => TMonoSingleton<GameplayMgr>.S.ShowRewardVideo("CubeUpgradePanel", (isShowSuccess, isRewardSuccess, isClickAd, rewardID) =>
            {
                if (isShowSuccess && isRewardSuccess)
                {
                    // The event carries the upgraded level and the position. The panel itself only
                    // hides and leaves the actual change to listeners.
                    TSingleton<EventSystem>.S.Send(EventID.OnCubeUpgradeSuccess, m_Level + TDFreeCubeLevelUpTable.GetData(m_LevelDis).added_level, m_Pos);
                    HideSelfWithAnim();
                }
            });
            // Asks first unless the player has ticked "always" on the confirmation.
            if (PlayerPrefs.GetInt(Define.UPGRADE_NO_ADPOPUP_SAVEKEY) == 1) showVideo();
            else TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.AdConfirmPanel, null, showVideo);
        }
        
        private void LoadCubeSpine(int level, Spine.Unity.SkeletonGraphic skg)
        {
            // Levels above 40 show the level-40 skin, while the texts still show the real level.
            if (level > 40)
            {
                level = 40;
            }
            
            // Clearing the tracks and resetting the slots to the setup pose applies the new skin's
            // attachments from a clean state before the idle loop starts.
            skg.AnimationState.ClearTracks();
            skg.Skeleton.SetSkin(string.Format(Define.PLAYER_CUBE, level));
            skg.Skeleton.SetSlotsToSetupPose();
            PlaySpinAnim((int) Cube_SpinAnimation.Idle, skg);
        }
        
        private void PlaySpinAnim(int anim, Spine.Unity.SkeletonGraphic spine, Action onComplete = null)
        {
            // Merge and Drop read their clip duration so that onComplete runs when the clip ends.
            // The looping Idle keeps a time of 0, so a callback passed with it runs after a zero
            // delay.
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
                    time = spine.Skeleton.data.FindAnimation(animName).duration;
                    break;
                case (int) Cube_SpinAnimation.Drop:
                    animName = "drop";
                    time = spine.Skeleton.data.FindAnimation(animName).duration;
                    break;
            }

            spine.AnimationState.SetAnimation(0, animName, loop);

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

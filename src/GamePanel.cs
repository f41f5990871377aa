/*
 * In-game HUD that switches between three child roots on level events. LevelRoot shows progress
 * while playing, NextRoot appears after a pass, and RestartRoot appears after dying. The tap-play
 * event only hides the tap-to-start hint. NextRoot calls OpenMask and CloseMask to open and close
 * the engine mask as a dependent panel. Hiding with animation leads to CloseSelfPanel once the
 * hide completes.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class GamePanel : AbstractAnimPanel
    {
        [SerializeField] private LevelRoot m_LevelRoot;
        [SerializeField] private RestartRoot m_RestartRoot;
        [SerializeField] private NextRoot m_NextRoot;
        [SerializeField] private GameObject m_GoTapToStart;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            
            // Registered once at init until the panel closes. The level events below are
            // registered on every open.
            this.RegisterEvent(EventID.OnTapPlay, OnTapToPlay);
            
            m_RestartRoot.Init(this);
            m_NextRoot.Init(this);
        }

        private void OnTapToPlay(int key, object[] param)
        {
            ShowTapTip(false);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            this.RegisterEvent(EventID.OnOverLevel, HandleEvent);
            this.RegisterEvent(EventID.OnStartLevel, HandleEvent);
            this.RegisterEvent(EventID.OnDyingLevel, HandleEvent);
            
            // OnOpen and OnStartLevel both reactivate and refresh the progress root.
            m_LevelRoot.gameObject.SetActive(true);
            m_LevelRoot.InitLevel();
            m_RestartRoot.gameObject.SetActive(false);
            m_NextRoot.gameObject.SetActive(false);
            
            ShowTapTip(true);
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

        public void OpenMask()
        {
            this.OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
        }

        public void CloseMask()
        {
            this.CloseDependPanel<EngineUI>(EngineUI.MaskPanel);
        }

        private void HandleEvent(int key, params object[] args)
        {
            switch (key)
            {
                //过关
                case (int)EventID.OnOverLevel:
                {
                    // Passing a level resets the stored best percentage to 0 and marks the record
                    // dirty. LevelRoot then hides the best marker for the next level.
                    DataClassHandler<GameData>.data.m_RecordDate.highPer = 0;
                    DataClassHandler<GameData>.data.m_RecordDate.SetDataDirty();
                    m_RestartRoot.gameObject.SetActive(false);
                    m_NextRoot.gameObject.SetActive(true);
                    m_NextRoot.Open();
                    m_LevelRoot.gameObject.SetActive(false);
                    
                }
                    break;
                //新游戏
                case (int)EventID.OnStartLevel:
                {
                    m_RestartRoot.gameObject.SetActive(false);
                    m_NextRoot.gameObject.SetActive(false);
                    m_LevelRoot.gameObject.SetActive(true);
                    m_LevelRoot.InitLevel();
                }
                    break;
                //失败
                case (int)EventID.OnDyingLevel:
                {
                    // Stores the progress reached at death as the best percentage through
                    // SetHighPer. The progress root stays active behind the restart root.
                    m_LevelRoot.SaveHighPer();
                    m_RestartRoot.gameObject.SetActive(true);
                    m_NextRoot.gameObject.SetActive(false);
                    m_RestartRoot.Open();
                }
                    break;
            }
        }

        private void ShowTapTip(bool show)
        {
            // The check uses activeInHierarchy, so while a parent is inactive, a hide request
            // returns early and the hint keeps its own active flag.
            if (m_GoTapToStart.activeInHierarchy == show)
            {
                return;
            }
            m_GoTapToStart.SetActive(show);
        }
    }
}

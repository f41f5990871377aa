/*
 * Drives the level life cycle for a set of LevelComponment objects: each public method updates the
 * running flag where needed and calls the matching hook on every component in array order.
 * InitLevelControl must run first, because it allocates the loader, fills the component array and
 * reads the starting level from GameData. A level then goes through InitLevel, StartLevel and
 * PlayingLevel on each tick, and ends through OverLevel or DyingLevel, with ReviveLevel,
 * PauseLevel, ResumeLevel and CleanLevel around them.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class LevelControl : TMonoSingleton<LevelControl>
    {
        [SerializeField]
        private LevelComponment[] m_LevelComponment;
        public bool m_IsRunning;

        private int  m_NextLevelID;
        public int m_CurrentLevelID;

        private ResLoader m_Loader;
        public ResLoader Loader
        {
            get
            {
                return m_Loader;
            }
        }

        public StageControl stageControl;

        public void InitLevelControl()
        {
            m_Loader = ResLoader.Allocate(GetType().Name);
            // A filled serialized array is used as is; otherwise every LevelComponment on this
            // same GameObject is used. Each one gets a back reference, and the first StageControl
            // found is kept unless one was already assigned.
            if (m_LevelComponment == null || m_LevelComponment.Length == 0)
            {
                m_LevelComponment = GetComponents<LevelComponment>();
            }
            for (int i = 0; i < m_LevelComponment.Length; i++)
            {
                m_LevelComponment[i].levelControl = this;
                if(stageControl == null && m_LevelComponment[i] is StageControl)
                {
                    stageControl = m_LevelComponment[i] as StageControl;
                }
            }
            m_NextLevelID = GameData.data.currentLevel;
        }

        public void InitLevel()
        {
            // Only here does the current ID catch up with the next ID, so a level advanced by
            // OverLevel is loaded on the following InitLevel.
            m_CurrentLevelID = m_NextLevelID;
            m_IsRunning = false;
            for (int i = 0; i < m_LevelComponment.Length; i++)
            {
                m_LevelComponment[i].OnLevelInit();
            }
        }

        public void StartLevel()
        {
            EventSystem.S.Send(EventID.OnStartLevel);
            UIMgr.S.OpenPanel(UIID.GameStartPanel);
            m_IsRunning = true;
            for (int i = 0; i < m_LevelComponment.Length; i++)
            {
                m_LevelComponment[i].OnLevelStart();
            }
            DataAnalysisMgr.S.LevelBegin(m_CurrentLevelID.ToString());
        }

        public void PlayingLevel(float deltaTime)
        {
            // Ticks are forwarded only between StartLevel or ReviveLevel and OverLevel, DyingLevel
            // or CleanLevel.
            if (!m_IsRunning)
                return;
            m_IsRunning = true;
            for (int i = 0; i < m_LevelComponment.Length; i++)
            {
                m_LevelComponment[i].OnLevelPlaying(deltaTime);
            }
        }

        /// <summary>
        /// Leaves m_IsRunning unchanged, so PlayingLevel still forwards ticks while paused if the
        /// caller keeps calling it.
        /// </summary>
        public void PauseLevel()
        {
            for (int i = 0; i < m_LevelComponment.Length; i++)
            {
                m_LevelComponment[i].OnLevelPause();
            }
        }

        public void ResumeLevel()
        {
            for (int i = 0; i < m_LevelComponment.Length; i++)
            {
                m_LevelComponment[i].OnLevelResume();
            }
        }

        public void OverLevel()
        {
            //下一关
            m_NextLevelID++;
            m_IsRunning = false;
            for (int i = 0; i < m_LevelComponment.Length; i++)
            {
                m_LevelComponment[i].OnLevelOver();
            }
            GameData.data.AddLevel(1);
            DataAnalysisMgr.S.LevelComplate(m_CurrentLevelID.ToString());
        }

        public void CleanLevel()
        {
            m_IsRunning = false;
            for (int i = 0; i < m_LevelComponment.Length; i++)
            {
                m_LevelComponment[i].OnLevelClean();
            }
        }

        public void DyingLevel()
        {
            EventSystem.S.Send(EventID.OnDyingLevel);
            m_IsRunning = false;
            for (int i = 0; i < m_LevelComponment.Length; i++)
            {
                m_LevelComponment[i].OnLevelDying();
            }
            DataAnalysisMgr.S.LevelFailed(m_CurrentLevelID.ToString(), "Dead");
        }

        public void ReviveLevel()
        {
            m_IsRunning = true;
            for (int i = 0; i < m_LevelComponment.Length; i++)
            {
                m_LevelComponment[i].OnLevelRevive();
            }
        }

    }
}

/*
 * Progress bar for the current level. InitLevel writes the 1-based current and next level numbers
 * and the stored best percentage. Update copies the player's Percent into the slider every frame.
 * The best marker shows only when the stored best is above 0, and it hides once current progress
 * reaches it. SaveHighPer stores the current progress as a whole percent.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class LevelRoot : MonoBehaviour
    {
        [SerializeField]
        private Text m_TxtLevel;
        [SerializeField]
        private Text m_TxtLevelNext;
        [SerializeField]
        private Slider m_SliderNow;
        [SerializeField]
        private Slider m_SliderBest;
        [SerializeField]
        private Text m_TxtNowPercent;
        [SerializeField]
        private Text m_TxtBestPercent;
        
        public void InitLevel()
        {
            // m_CurrentLevelID is 0-based, so ID 0 shows levels 1 and 2.
            m_TxtLevel.text = string.Format("{0}", TMonoSingleton<LevelControl>.S.m_CurrentLevelID + 1);
            m_TxtLevelNext.text = string.Format("{0}", TMonoSingleton<LevelControl>.S.m_CurrentLevelID + 2);
            m_TxtBestPercent.text = string.Format("{0}%", DataClassHandler<GameData>.data.m_RecordDate.highPer);
            // highPer is a whole percent, so 45 puts the best slider at 0.45.
            m_SliderBest.value = DataClassHandler<GameData>.data.m_RecordDate.highPer / 100f;
            m_SliderBest.gameObject.SetActive(DataClassHandler<GameData>.data.m_RecordDate.highPer > 0);
        }

        private void Update()
        {
            m_SliderNow.value = TMonoSingleton<LevelControl>.S.stageControl.m_Player.Percent;
            // The cast truncates, so a value of 0.678 shows as 67%.
            m_TxtNowPercent.text = string.Format("{0}%", (int)(m_SliderNow.value * 100f));
            // Once hidden, the marker stays hidden until the next InitLevel, even if progress
            // later drops.
            if (m_SliderBest.gameObject.activeSelf && m_SliderNow.value >= m_SliderBest.value)
            {
                m_SliderBest.gameObject.SetActive(false);
            }
        }

        public void SaveHighPer()
        {
            // Truncates the same way as the on-screen text, so the saved best matches the shown
            // percent.
            DataClassHandler<GameData>.data.m_RecordDate.SetHighPer((int) (m_SliderNow.value * 100f));
        }
    }
}

/*
 * Recycles its GameObject into GameObjectPoolMgr when a timer posted with m_DelayTime fires;
 * enabling starts the timer, disabling cancels it, and setting delayTime restarts it.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class AutoRecycleGameObject : MonoBehaviour 
    {
        [SerializeField]
        private float m_DelayTime = 1.0F;
        public float delayTime
        {
            get { return m_DelayTime; }
      
            set {
                m_DelayTime = value;
                StartTimer();
            }
        }
        /// <summary>
        /// -1 means no timer is pending; StartTimer and CancelTimer only act on ids above 0.
        /// </summary>
        int m_Timer = -1;

        void OnEnable()
        {
            StartTimer();
        }
        void StartTimer()
        {
            if(m_Timer > 0)
            {
                CancelTimer();
            }
            m_Timer = TMonoSingleton<Timer>.S.Post2Scale(OnTimerTick, m_DelayTime);
        }
        void OnTimerTick(int tick)
        {
            // Clears the id before recycling so a later OnDisable does not cancel a timer that has
            // already fired.
            CancelTimer();
            TMonoSingleton<GameObjectPoolMgr>.S.Recycle(gameObject);
        }
        void OnDisable()
        {
            CancelTimer();
        }
        void CancelTimer()
        {
            if(MonoSingleton.isApplicationQuit)
                return;
            if(m_Timer > 0)
            {
                TMonoSingleton<Timer>.S.Cancel(m_Timer);
                m_Timer = -1;
            }
        }
    }

}

using System;
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// Countdown that calls Create once per period, each period drawn within 5% of the base time.
    /// </summary>
    public class TimeCreater
    {
        private float m_BaseTime;

        private float m_CalcTimer;

        private bool isInit;

        public TimeCreater(float time)
        {
            Init(time);
        }

        public void Init(float time)
        {
            m_BaseTime = time;
            Reset();
            isInit = true;
        }
        public void Tick(float dt)
        {
            if (!isInit)
            {
                return;
            }
            // At zero or below nothing runs until Allow sets a positive time, so a base time of 0
            // never fires. A single Tick fires at most once however large dt is.
            if (m_CalcTimer > 0)
            {
                m_CalcTimer -= dt;
                if (m_CalcTimer <= 0)
                {
                    // Re-armed before Create, so Create can override the next countdown with
                    // Allow.
                    Reset();
                    Create();
                }
            }
        }
        public void Reset()
        {
            // A base of 10 gives 9.5 to 10.5.
            m_CalcTimer = m_BaseTime + RandomHelper.Range(-m_BaseTime * 0.05f, m_BaseTime * 0.05f);
        }

        public void ResetCreateTime(float time)
        {
            // Takes effect at the next Reset; the running countdown is kept.
            m_BaseTime = time;
        }

        public void Allow()
        {
            m_CalcTimer = 0.1f;
        }

        public virtual void Create()
        {

        }

        public void Allow(float time)
        {
            // Sets the countdown directly with no jitter; 0 or less stops the timer.
            m_CalcTimer = time;
        }
    }
}

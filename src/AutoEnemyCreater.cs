/*
 * Timer that runs the callback passed to its constructor each time the countdown expires; with a
 * null callback, each expiry does nothing.
 */
using System;
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class AutoEnemyCreater : TimeCreater
    {
        Action m_CreateCall;
        public AutoEnemyCreater(float time, Action call) : base(time)
        {
            m_CreateCall = call;
            Init(time);
        }
        public override void Create()
        {
            if (m_CreateCall != null)
                m_CreateCall();
        }

    }
}

/*
 * Timer subclass with an empty Create, so each expiry only re-arms the countdown.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class AutoFishCreater : TimeCreater
    {
        public AutoFishCreater(float time) : base(time)
        {
            Init(time);
        }
        public override void Create()
        {
        }
    }
}

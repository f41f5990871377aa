/*
 * Guide step that completes on the next touch: OnStart subscribes to EasyTouch's touch-start
 * event, any touch then calls FinishStep, and OnFinish unsubscribes.
 */
using Qarth;
using UnityEngine.EventSystems;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

namespace SydaTia
{
    public class ScreenTouchCommand : AbstractGuideCommand
    {
        public override void SetParam(object[] pv)
        {
        }

        protected override void OnStart()
        {
            EasyTouch.On_TouchStart += OnTouchStart;
        }

        protected override void OnFinish(bool forceClean)
        {
            // Unsubscribing here stops the static event from calling a finished step on later
            // touches.
            EasyTouch.On_TouchStart -= OnTouchStart;
        }

        void OnTouchStart(Gesture ges)
        {
            FinishStep();
        }
    }
}

/*
 * Guide command whose SetParam, OnStart and OnFinish all have empty bodies, so on its own it takes
 * no parameters, subscribes to nothing and never calls FinishStep.
 */
using Qarth;
using UnityEngine.EventSystems;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using SydaTia.Game;

namespace SydaTia
{
    public class FasterBoxCommand : AbstractGuideCommand
    {
        public override void SetParam(object[] pv)
        {
        }

        protected override void OnStart()
        {
        }
        
        /// <summary>
        /// 是否强制清除状态
        /// </summary>
        /// <param name="forceClean"></param>
        protected override void OnFinish(bool forceClean)
        {
        }
    }
}

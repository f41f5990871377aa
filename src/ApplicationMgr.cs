/*
 * Overrides three hooks of AbstractApplicationMgr: the library hook sets a 60 fps target,
 * configures DOTween and initialises SDKMgr; the environment hook keeps the screen awake;
 * StartGame initialises GameMgr only from the callback passed to InitPlatformLogin.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    [TMonoSingleton("[App]/ApplicationMgr")]
    public class ApplicationMgr : AbstractApplicationMgr<ApplicationMgr>
    {

        #region init APP common config
        
        /// <summary>
        /// 初始化游戏
        /// </summary>
        protected override void InitThirdLibConfig ()
        {
            Application.targetFrameRate = 60;
            // vSync is set to 0 so the 60 fps target above governs frame pacing.
            QualitySettings.vSyncCount = 0;
            DG.Tweening.DOTween.Init (false, true, DG.Tweening.LogBehaviour.ErrorsOnly);

            DG.Tweening.DOTween.defaultEaseType = global::DG.Tweening.Ease.Linear;
            TMonoSingleton<SDKMgr>.S.Init();
        }

        protected override void InitAppEnvironment()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        protected override void StartGame()
        {
            TMonoSingleton<PlatformLoginMgr>.S.InitPlatformLogin (delegate {
                GameMgr.S.InitGameMgr();
            });
        }

        #endregion

    }
}

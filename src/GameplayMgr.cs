/*
 * Boots and runs the game session. InitGameplay builds the data manager, a shared "Game" loader,
 * sprite handling and the effect and entity pools, registers pause and focus handlers, starts the
 * level, swaps the logo panel for the hall and sets up the boost and play-time timers; only then
 * does m_IsInit let Update tick entities and the level. Play time is saved as a timestamp every 60
 * seconds, and on launch or unpause the gap since that save can open the offline panel.
 */
using System;
using UnityEngine;
using Qarth;
using DG.Tweening;
using HedgehogTeam.EasyTouch;

namespace SydaTia.Game {
    public class GameplayMgr : TMonoSingleton<GameplayMgr> {
        /// <summary>
        /// 全局数据中心
        /// </summary>
        private PlayerInfoMgr m_PlayerInfoMgr;

        //  resLoader of game，logo里面的逻辑都写在这里面
        private ResLoader m_Loader;
        private SpritesHandler m_SprHandler;
        // 特效、表现的父节点
        public Transform trsRootEffect;
        public Transform trsRootEntity;

        private bool m_IsInit;
        /// <summary>
        /// Screen width over height above 0.5: 1080x1920 gives 0.5625, true; 1080x2400 gives 0.45,
        /// false.
        /// </summary>
        private bool m_ScreenRateOverHalfOne = true;
        /// <summary>
        /// CubeControl caches this on its init, so reading it before InitGameplay yields null.
        /// </summary>
        public ResLoader ResLoader
        {
            get
            {
                return m_Loader;
            }
        }

        public SpritesHandler GameSprHandler
        {
            get
            {
                return m_SprHandler;
            }
        }

        public bool ScreenRateOverHalfOne
        {
            get
            {
                return m_ScreenRateOverHalfOne;
            }
        }

        /// <summary>
        /// 准备进入游戏
        /// </summary>
        public void InitGameplay() {
            //  单点触摸
            Input.multiTouchEnabled = false;
            m_PlayerInfoMgr = new PlayerInfoMgr();
            m_ScreenRateOverHalfOne = (float)Screen.width / Screen.height > 0.5f;
            // Must exist before InitGamePool, which passes it to the effect and entity
            // controllers.
            m_Loader = ResLoader.Allocate("Game");
            m_SprHandler = new SpritesHandler();
            TSingleton<SpriteControl>.S.Init();

            //tempControl
            InitGamePool();

            //  注册游戏域的事件
            TSingleton<EventSystem>.S.Register(EngineEventID.OnApplicationPauseChange, OnGamePauseChange);
            TSingleton<EventSystem>.S.Register(EngineEventID.OnApplicationFocusChange, OnGameFocusChange);

            TSingleton<SpriteControl>.S.Init();

            //默认UI按键
            SoundButton.defaultClickSound = Define.AUDIO_EFFECT_CLICK;

            CheckTimeReward();
            TMonoSingleton<LevelControl>.S.InitLevelControl();
            TMonoSingleton<LevelControl>.S.InitLevel();

            TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(UIID.LogoPanel);
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.HallPanel);

            // On the very first launch the key is only created and the sign panel is not offered;
            // later launches check it.
            if (PlayerPrefs.HasKey("FirstTimePlayThisGame"))
            {
                CheckCanShowSign();
            }
            else
            {
                PlayerPrefs.SetInt("FirstTimePlayThisGame", 0);
            }

            //  自建事件 - 游戏开始
            TMonoSingleton<DataAnalysisMgr>.S.CustomEventDailySingle(Define.START_GAME);

            // Set before the timers start, so Update begins ticking on the next frame.
            m_IsInit = true;
            CheckBoost();
            // CheckBoosttime is posted on the scaled timer with a 1-second interval and a repeat
            // argument of -1.
            TMonoSingleton<Timer>.S.Post2Scale(CheckBoosttime,1,-1);
            Log.Level = LogLevel.ERROR;

        }

        /// <summary>
        /// 初始化全局游戏对象池
        /// </summary>
        protected void InitGamePool() {
            //  表现相关的控制器初始化
            TMonoSingleton<EffectControl>.S.InitEffectControl(m_Loader);
            TMonoSingleton<EntityControl>.S.InitEntityControl(m_Loader);
        }

        /// <summary>
        /// 开始游戏时间记录
        /// </summary>
        public void StartTimeRecord()
        {
            // Records once immediately, cancels the earlier record timer, then posts a new one
            // every 60 real seconds, so repeated calls replace rather than add timers.
            OnGameTimeRecord(0);
            TMonoSingleton<Timer>.S.Cancel(m_GameplayTimer);
            m_GameplayTimer = TMonoSingleton<Timer>.S.Post2Really(OnGameTimeRecord, 60f, -1);
        }

        private int m_GameplayTimer;

        void Update()
        {
            // Nothing ticks until InitGameplay has finished.
            if (!m_IsInit)
                return;
            TSingleton<EntityMgr>.S.Tick(Time.deltaTime);
            TMonoSingleton<LevelControl>.S.PlayingLevel(Time.deltaTime);
        }

        private void CheckBoost()
        {
            if (!string.IsNullOrEmpty(DataClassHandler<GameData>.data.m_PlayerData.boostEndTime))
            {
                // Remaining boost time is turned into an int through its string form; above 0
                // sends OnBoostChange 2, otherwise OnBoostChange 1 is sent and the stored end time
                // is cleared.
                if (int.Parse(GameExtensions.GetLeftFromTimestamp(DataClassHandler<GameData>.data.m_PlayerData.boostEndTime).ToString()) > 0)
                {
                    TSingleton<EventSystem>.S.Send(EventID.OnBoostChange, 2);
                }
                else
                {
                    TSingleton<EventSystem>.S.Send(EventID.OnBoostChange, 1);
                    DataClassHandler<GameData>.data.m_PlayerData.boostEndTime = "";
                }
            }
        }

        private void CheckBoosttime(int t)
        {
            if (!string.IsNullOrEmpty(DataClassHandler<GameData>.data.m_PlayerData.boostEndTime))
            {
                // Unlike CheckBoost, this only acts when the remaining time is exactly 0.
                if (int.Parse(GameExtensions.GetLeftFromTimestamp(DataClassHandler<GameData>.data.m_PlayerData.boostEndTime).ToString()) == 0)
                {
                    TSingleton<EventSystem>.S.Send(EventID.OnBoostChange, 1);
                    DataClassHandler<GameData>.data.m_PlayerData.boostEndTime = "";
                }
            }
        }

        /// <summary> 
        /// 游戏暂停回调
        /// </summary>
        /// <param name="key"></param>
        /// <param name="args"></param>
        private void OnGamePauseChange(int key, params object[] args) {            
            // args[0] is the paused flag; only resuming rechecks the offline gap, which also
            // restarts time recording.
            if (!(bool)args[0]) {
                Log.i("Game Unpause.");
                CheckTimeReward();
            }
        }

        /// <summary>
        /// 游戏丢失焦点 如果进入了windows，则进度丢失了
        /// </summary>
        /// <param name="key"></param>
        /// <param name="args"></param>
        private void OnGameFocusChange(int key, params object[] args) {
            if ((bool)args[0])
                return;

            DataClassHandler<GameData>.Save(false);
        }

        private void OnGameTimeRecord(int count)
        {
            //  最近游戏玩时差
            DataClassHandler<GameData>.data.SetLastPlayTime(GameExtensions.GetTimeStamp());
            DataClassHandler<GameData>.Save(false);
        }

        private void CheckTimeReward()
        {
            string time = DataClassHandler<GameData>.data.lastPlayTimeString;
            // "0" marks that no play time has been recorded yet.
            if(time != "0")
            {
                System.DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
                string now = GameExtensions.GetTimeStamp();
                if (!string.IsNullOrEmpty(now))
                {
                    // lastTimeStamp first holds the current timestamp, then TryParse replaces it
                    // with the saved one; if the saved string does not parse, TryParse sets it to
                    // 0.
                    long lastTimeStamp = long.Parse(now);
                    long.TryParse(time, out lastTimeStamp);
                    // The stamp is read as milliseconds since 1970 and TotalDays is truncated: a
                    // 36-hour gap gives 1 and opens the offline panel with 1, while 23 hours gives
                    // 0 and nothing.
                    DateTime dt = epoch.AddMilliseconds(lastTimeStamp);
                    int days = (int)(DateTime.Now - dt).TotalDays;
                    Log.i(days);
                    if (days >= 1)
                    {
                        Log.i("from last time played: " + days);
                        TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.OfflinePanel, null, days);
                    }
                }
            }

            // Runs whether or not the panel opened, so the saved time is refreshed right after the
            // gap is measured.
            StartTimeRecord();
        }

        public bool CheckisOnline()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable )
            {
                return false;
            }
            return true;
        }

        public void ShowRewardVideo(string tag, AdDisplayer.AdDisplayerBuilder.AdShowResultDelegate call)
        {
            // Readiness is checked on the "Reward0" interface, but the show uses placement
            // Define.AD_REWARD; when not ready a floating message is shown and call is never
            // passed on.
            if (TSingleton<AdsMgr>.S.GetAdInterface("Reward0").isAdReady)
            {
                AdDisplayer.Builder().SetOnAdShowResultCallback(call).SetForceShow(true).SetPlacementID(Define.AD_REWARD)
            .Show(tag);
            }
            else
                TSingleton<FloatMessage>.S.ShowMsg("无广告");
        }

        public void ShowInter(string tag)
        {
            // No interstitials while the current level ID is below 3, that is levels 0, 1 and 2.
            if (TMonoSingleton<LevelControl>.S.m_CurrentLevelID < 3)
                return;
            AdDisplayer.Builder().SetForceShow(true).SetPlacementID(Define.AD_INTER)
            .Show(tag);
        }

        public void CheckCanShowSign()
        {
            if (TSingleton<SignSystem>.S.weekSignState.isSignAble)
                TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.SignPanel);
        }
    }
}

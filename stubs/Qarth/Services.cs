// Stand-in for the Qarth framework (namespace Qarth): plain stand-ins of the device services
// (audio, ads, SDK, login, analytics, vibration) and a working replacement of SignSystem.
using System;
using System.Globalization;
using UnityEngine;

namespace Qarth
{
    /// <summary>No sound.</summary>
    public class AudioMgr : TMonoSingleton<AudioMgr>
    {
        public void PlaySound(string name, bool loop = false) { }
    }

    public class SDKMgr : TMonoSingleton<SDKMgr>
    {
        public void Init() { }
    }

    /// <summary>Login succeeds at once.</summary>
    public class PlatformLoginMgr : TMonoSingleton<PlatformLoginMgr>
    {
        public void InitPlatformLogin(Action onLoginFinish) { onLoginFinish?.Invoke(); }
    }

    /// <summary>Analytics events go to the log only.</summary>
    public class DataAnalysisMgr : TMonoSingleton<DataAnalysisMgr>
    {
        public void LevelBegin(string level) { Log.i("Level begin {0}", level); }
        public void LevelComplate(string level) { Log.i("Level complete {0}", level); }
        public void LevelFailed(string level, string reason) { Log.i("Level failed {0}: {1}", level, reason); }
        public void CustomEventDailySingle(string name) { Log.i("Event {0}", name); }
        public void CustomEventLifeCircleSingle(string name) { Log.i("Event {0}", name); }
    }

    public static class CustomExtensions
    {
        /// <summary>Vibration: nothing on this device.</summary>
        public static void DoBuzz() { }
    }

#pragma warning disable CS8981
    public static class adsplace
    {
        public const string Reward = "Reward";
    }

    public class AdInterface
    {
        public bool isAdReady { get { return true; } }
    }

    /// <summary>Every ad is ready.</summary>
    public class AdsMgr : TSingleton<AdsMgr>
    {
        readonly AdInterface m_Ad = new AdInterface();
        public AdInterface GetAdInterface(string name) { return m_Ad; }
    }

    /// <summary>Show reports at once: shown; rewarded when the placement is a rewarded one ("Reward...").</summary>
    public class AdDisplayer
    {
        public static AdDisplayerBuilder Builder() { return new AdDisplayerBuilder(); }
        /// <summary>Set by a test: the next ad shown fails (not shown, not rewarded).</summary>
        public static bool failNext;

        public class AdDisplayerBuilder
        {
            public delegate void AdShowResultDelegate(bool showSuccess, bool rewardsSuccess, bool clickAd, string rewardsId);
            AdShowResultDelegate m_Callback;
            string m_PlacementID = "";

            public AdDisplayerBuilder SetOnAdShowResultCallback(AdShowResultDelegate callback) { m_Callback = callback; return this; }
            public AdDisplayerBuilder SetForceShow(bool force) { return this; }
            public AdDisplayerBuilder SetPlacementID(string id) { m_PlacementID = id; return this; }
            public void Show(string tag)
            {
                Log.i("Ad {0} shown for {1}", m_PlacementID, tag);
                bool ok = !failNext;
                failNext = false;
                m_Callback?.Invoke(ok, ok && m_PlacementID.StartsWith(adsplace.Reward, StringComparison.Ordinal), false, m_PlacementID);
            }
        }
    }

    /// <summary>
    /// A week of daily sign-ins: signedCount days signed (0..7), at most one a day; after the
    /// seventh, the next day starts a new week. Kept in PlayerPrefs.
    /// </summary>
    public class WeekSignState
    {
        const string CountKey = "Qarth_SignCount", DayKey = "Qarth_SignLastDay";
        static string Today { get { return DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture); } }

        public bool isSignAble { get { return PlayerPrefs.GetString(DayKey, "") != Today; } }
        public int signedCount
        {
            get
            {
                int n = PlayerPrefs.GetInt(CountKey, 0);
                return n >= 7 && isSignAble ? 0 : n;
            }
        }
        /// <summary>Signs today; returns the day signed (1..7), or 0 if today is signed already.</summary>
        public int Sign()
        {
            if (!isSignAble) return 0;
            int day = signedCount + 1;
            PlayerPrefs.SetInt(CountKey, day);
            PlayerPrefs.SetString(DayKey, Today);
            return day;
        }
    }

    public class SignSystem : TSingleton<SignSystem>
    {
        public readonly WeekSignState weekSignState = new WeekSignState();
    }
}

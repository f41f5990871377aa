// Stand-in for the Qarth framework (namespace Qarth): working replacement of its helpers:
// string parsing (Helper), time stamps and GameObject/Transform extensions (GameExtensions),
// RandomHelper and DateFormatHelper.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

namespace Qarth
{
    public static class Helper
    {
        public static long String2Int64(string s) { return long.Parse(s, CultureInfo.InvariantCulture); }
        public static float String2Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
        /// <summary>"x|y" (with separator sep) as a Vector2.</summary>
        public static Vector2 String2Vector2(string s, char sep)
        {
            var p = s.Split(sep);
            return new Vector2(String2Float(p[0]), String2Float(p[1]));
        }
        /// <summary>1234 gives "1.23K"; K, M, B, T by thousands; below 1000 the plain number.</summary>
        public static string FormatAmount(long amount)
        {
            string[] units = { "", "K", "M", "B", "T" };
            double v = amount;
            int u = 0;
            while (Math.Abs(v) >= 1000 && u < units.Length - 1) { v /= 1000; u++; }
            return u == 0 ? amount.ToString(CultureInfo.InvariantCulture) : (Math.Floor(v * 100) / 100).ToString("0.##", CultureInfo.InvariantCulture) + units[u];
        }
    }

    public static class RandomHelper
    {
        /// <summary>min inclusive, max exclusive (UnityEngine.Random).</summary>
        public static int Range(int min, int max) { return UnityEngine.Random.Range(min, max); }
        public static float Range(float min, float max) { return UnityEngine.Random.Range(min, max); }
    }

    public static class DateFormatHelper
    {
        /// <summary>Seconds as "mm:ss", or "hh:mm:ss" from an hour up.</summary>
        public static string FormatTime(int seconds)
        {
            var t = TimeSpan.FromSeconds(Math.Max(0, seconds));
            return t.TotalHours >= 1 ? string.Format("{0:D2}:{1:D2}:{2:D2}", (int)t.TotalHours, t.Minutes, t.Seconds) : string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        }
    }

    /// <summary>Time stamps are milliseconds since 1970-01-01 UTC, as decimal strings.</summary>
    public static class GameExtensions
    {
        public static string GetTimeStamp() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(CultureInfo.InvariantCulture); }
        public static string GetTimeStampAfterSec(string timeStamp, int seconds)
        {
            return (long.Parse(timeStamp, CultureInfo.InvariantCulture) + seconds * 1000L).ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>Whole seconds from now until the stamp; 0 once it has passed.</summary>
        public static long GetLeftFromTimestamp(this string timeStamp)
        {
            long left = long.Parse(timeStamp, CultureInfo.InvariantCulture) - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            return Math.Max(0, left / 1000);
        }

        public static void CallWithDelay(this MonoBehaviour mb, Action action, float delay) { mb.StartCoroutine(Delayed(action, delay)); }
        static IEnumerator Delayed(Action action, float delay)
        {
            yield return new WaitForSeconds(delay);
            action();
        }

        public static void ResetTrans(this Transform t, float scale = 1f)
        {
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one * scale;
        }
        public static void SetLocalY(this Transform t, float y) { var p = t.localPosition; p.y = y; t.localPosition = p; }
        public static void SetLocalZ(this Transform t, float z) { var p = t.localPosition; p.z = z; t.localPosition = p; }
        public static void ResetLocalPos(this GameObject go) { go.transform.localPosition = Vector3.zero; }
        public static void SetLocalPos(this GameObject go, Vector3 pos) { go.transform.localPosition = pos; }
        public static void SetAllLayer(this GameObject go, int layer)
        {
            go.layer = layer;
            foreach (Transform c in go.transform) c.gameObject.SetAllLayer(layer);
        }
        public static T AddMissingComponent<T>(this GameObject go) where T : Component
        {
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }
        /// <summary>Turns about the y axis only, to face target.</summary>
        public static void LookAtXZ(this Transform t, Vector3 target)
        {
            target.y = t.position.y;
            t.LookAt(target);
        }
        public static void RemoveAllChild(this Transform t)
        {
            foreach (Transform c in t) UnityEngine.Object.Destroy(c.gameObject);
        }
        /// <summary>"#RRGGBB" or "RRGGBBAA", the '#' optional.</summary>
        public static Color HexToColor(this string hex)
        {
            hex = hex.TrimStart('#');
            byte B(int i) { return byte.Parse(hex.Substring(i, 2), NumberStyles.HexNumber); }
            return new Color32(B(0), B(2), B(4), hex.Length >= 8 ? B(6) : (byte)255);
        }
    }
}

// Stand-in for the Qarth framework (namespace Qarth): UI helpers. Working replacements:
// UICurrencyCollect (the currency fly-in: calls back when its icons arrive, FLY_TIME seconds later)
// and AbstractGuideCommand (a guide step: StartCommand runs OnStart, FinishStep runs OnFinish).
// Plain stand-ins: FloatMessage (logs the message), SoundButton, ParticleCtrller, UIClipImage
// (holds what it is shown), BasePlatformPanel, BaseLoginPanel.
using System;
using UnityEngine;

namespace Qarth
{
    public class UICurrencyCollect : MonoBehaviour
    {
        public const float FLY_TIME = 0.5f;
        public int minIcon = 1;
        public int maxIcon = 10;

        /// <summary>count icons burst out here and fly to the counter; onComplete runs when they arrive.</summary>
        public void BoombToCollectCurrency(int count, Action onComplete)
        {
            Timer.S.Post2Scale(_ => onComplete?.Invoke(), FLY_TIME);
        }
    }

    public abstract class AbstractGuideCommand
    {
        public bool isFinished { get; private set; }

        public abstract void SetParam(object[] pv);
        protected virtual void OnStart() { }
        protected virtual void OnFinish(bool forceClean) { }

        public void StartCommand()
        {
            isFinished = false;
            OnStart();
        }

        public void FinishStep()
        {
            if (isFinished) return;
            isFinished = true;
            OnFinish(false);
        }
    }

    public class FloatMessage : TSingleton<FloatMessage>
    {
        public void ShowMsg(string msg) { Debug.Log("[FloatMessage] " + msg); }
    }

    public class SoundButton : MonoBehaviour
    {
        public static string defaultClickSound;
    }

    public class ParticleCtrller : MonoBehaviour { }

    public class UIClipImage : MonoBehaviour
    {
        public RectTransform target { get; private set; }
        public float radius { get; private set; }
        public Vector3 offset { get; private set; }

        public void ShowClip(RectTransform target, float radius, Vector3 offset)
        {
            this.target = target;
            this.radius = radius;
            this.offset = offset;
        }
    }

    public class BasePlatformPanel : AbstractPanel { }
    public class BaseLoginPanel : AbstractPanel { }
}

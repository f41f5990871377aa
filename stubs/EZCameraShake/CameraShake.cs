// Stand-in for EZ Camera Shake (EZCameraShake): a small working replacement. A CameraShaker offsets
// its transform's local position and rotation by the sum of its running shakes each frame, and
// takes the offset back off as they fade, so the transform rests where it was when none runs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;
        public Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);
        public Vector3 DefaultRotInfluence = new Vector3(1, 1, 1);

        [NonSerialized] List<CameraShakeInstance> m_Shakes = new List<CameraShakeInstance>();
        [NonSerialized] Vector3 m_PosOffset, m_RotOffset;

        void Awake() { Instance = this; }

        /// <summary>Shakes at magnitude, fading in over fadeInTime and straight back out over fadeOutTime.</summary>
        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            return Add(new CameraShakeInstance(magnitude, roughness, fadeInTime, fadeOutTime));
        }
        /// <summary>Shakes until told to fade out, fading in over fadeInTime.</summary>
        public CameraShakeInstance StartShake(float magnitude, float roughness, float fadeInTime)
        {
            var s = new CameraShakeInstance(magnitude, roughness, fadeInTime, 0);
            s.StartFadeIn(fadeInTime);
            return Add(s);
        }
        CameraShakeInstance Add(CameraShakeInstance s)
        {
            s.PositionInfluence = DefaultPosInfluence;
            s.RotationInfluence = DefaultRotInfluence;
            m_Shakes.Add(s);
            return s;
        }

        void Update()
        {
            Vector3 pos = Vector3.zero, rot = Vector3.zero;
            foreach (var s in m_Shakes.ToArray())
            {
                Vector3 amount = s.Step(Time.deltaTime);
                pos += Vector3.Scale(amount, s.PositionInfluence);
                rot += Vector3.Scale(amount, s.RotationInfluence);
                if (s.Inactive && s.DeleteOnInactive) m_Shakes.Remove(s);
            }
            transform.localPosition += pos - m_PosOffset;
            transform.localRotation = transform.localRotation * Quaternion.Inverse(Quaternion.Euler(m_RotOffset)) * Quaternion.Euler(rot);
            m_PosOffset = pos; m_RotOffset = rot;
        }
    }

    public class CameraShakeInstance
    {
        public float Magnitude, Roughness;
        public Vector3 PositionInfluence, RotationInfluence;
        public bool DeleteOnInactive = true;
        public float ScaleMagnitude = 1, ScaleRoughness = 1;

        float m_FadeIn, m_FadeOut, m_Fade, m_Tick;
        bool m_Sustain;
        readonly Vector3 m_Seed = UnityEngine.Random.insideUnitSphere * 100;

        /// <summary>A shake that fades in over fadeInTime (at once when 0) and then out over fadeOutTime.</summary>
        public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            Magnitude = magnitude; Roughness = roughness;
            m_FadeIn = fadeInTime; m_FadeOut = fadeOutTime;
            m_Sustain = fadeInTime > 0;
            m_Fade = fadeInTime > 0 ? 0 : 1;
        }

        public bool Inactive { get { return !m_Sustain && m_Fade <= 0; } }
        public void StartFadeIn(float fadeInTime)
        {
            if (fadeInTime == 0) m_Fade = 1;
            m_FadeIn = fadeInTime; m_FadeOut = 0; m_Sustain = true;
        }
        public void StartFadeOut(float fadeOutTime)
        {
            if (fadeOutTime == 0) m_Fade = 0;
            m_FadeOut = fadeOutTime; m_FadeIn = 0; m_Sustain = false;
        }

        // The shake for this frame: a smooth wobble in each axis, scaled by magnitude and fade.
        internal Vector3 Step(float dt)
        {
            if (m_Sustain) { if (m_Fade < 1) m_Fade = m_FadeIn > 0 ? Mathf.Min(1, m_Fade + dt / m_FadeIn) : 1; else if (m_FadeIn > 0 && m_FadeOut > 0) m_Sustain = false; }
            else m_Fade = m_FadeOut > 0 ? Mathf.Max(0, m_Fade - dt / m_FadeOut) : 0;
            m_Tick += dt * Roughness * ScaleRoughness * m_Fade;
            var w = new Vector3(Mathf.Sin(m_Tick * 1.1f + m_Seed.x), Mathf.Sin(m_Tick * 1.3f + m_Seed.y), Mathf.Sin(m_Tick * 0.7f + m_Seed.z));
            return w * Magnitude * ScaleMagnitude * m_Fade;
        }
    }
}

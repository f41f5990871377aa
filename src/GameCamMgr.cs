/*
 * Drives the gameplay camera rig: smooth following of one target, orthographic zoom relative to
 * the starting size, and shakes through EZCameraShake. OnSingletonInit caches the child Camera,
 * the child CameraShaker and the base orthographic size, so the Camera must be present. Following
 * needs both a target from AddCamTarget and SetFollowState(true). One persistent shake instance is
 * reused across start and stop, while ShakeExtraOnce fires separate one-shot shakes.
 */
using UnityEngine;
using Qarth;
using DG.Tweening;

namespace SydaTia.Game
{
    public class GameCamMgr : TMonoSingleton<GameCamMgr>
    {
        /// <summary>
        /// 相机跟随目标
        /// </summary>
        [SerializeField]
        private Transform m_TrsCamTarget;
        [SerializeField]
        private Vector3 m_Offset = new Vector3(0f, 10.5f, -20f);  // 相机跟随时候的 垂直偏移量
        [SerializeField]
        private float m_SmoothSpeed = 3f;
        [SerializeField]
        private Vector3 m_ShakeCamParams = new Vector3(2f, 15f, 0.1f);       



        private bool m_OpenFollow;
        private Camera m_Cam;
        private EZCameraShake.CameraShaker m_Shaker;
        private EZCameraShake.CameraShakeInstance m_ShakeInstance;

        // cache camera base size
        private float m_BaseSize;

        public Camera gameplayCamera
        {
            get
            {
                return m_Cam;
            }
        }
        /// <summary>
        /// Reads and writes this object's position, which LateUpdate also drives while following.
        /// </summary>
        public Vector3 camPosition
        {
            get
            {
                return this.transform.position;
            }
            set
            {
                this.transform.position = value;
            }
        }

        public override void OnSingletonInit()
        {
            m_Cam = GetComponentInChildren<Camera>();
            m_Shaker = GetComponentInChildren<EZCameraShake.CameraShaker>();
            m_BaseSize = m_Cam.orthographicSize;
            Log.i("InitCameraMgr");
        }


        public void SetFollowState(bool state)
        {
            m_OpenFollow = state;
        }
        private void LateUpdate()
        {
            if (m_TrsCamTarget != null && m_OpenFollow)
            {
                // The lerp factor is m_SmoothSpeed times frame time: at 3 and 60 fps about 0.05,
                // so each frame covers about 5 percent of the remaining distance.
                this.transform.position = Vector3.Lerp(this.transform.position,
                    m_TrsCamTarget.position + m_Offset,
                    m_SmoothSpeed * Time.deltaTime);
            }
        }

        #region shake cam logic
        protected void CleanCam()
        {
            // Lets the shaker drop the instance once inactive and clears the reference, so the
            // next StartShakeCam creates a fresh one.
            m_ShakeInstance.DeleteOnInactive = true;
            m_ShakeInstance = null;
        }

        /// <summary>
        /// 加入相机跟随目标，同一时间只能跟随一个目标
        /// </summary>
        /// <param name="trsTarget"></param>
        public void AddCamTarget(Transform trsTarget)
        {
            m_TrsCamTarget = trsTarget;
        }


        /// <summary>
        /// 相机抖动
        /// </summary>
        /// <param name="magn">强度</param>
        /// <param name="rough">抖动角度</param>
        /// <param name="fadeInTime"></param>
        public void StartShakeCam(float magn = 0.1f, float rough = 5f, float fadeInTime = 0.2f)
        {
            if (m_ShakeInstance == null)
            {
                m_ShakeInstance = EZCameraShake.CameraShaker.Instance.StartShake(magn, rough, fadeInTime);
                // Kept alive after fading out so later calls can fade the same instance back in
                // with new strength.
                m_ShakeInstance.DeleteOnInactive = false;      //  clean cam when level pause

            }
            else
            {
                // An existing instance is retuned and faded in instead of stacking a second shake.
                m_ShakeInstance.ScaleMagnitude = magn;
                m_ShakeInstance.ScaleRoughness = rough;
                m_ShakeInstance.StartFadeIn(fadeInTime);
            }
        }

        /// <summary>
        /// 停止抖动
        /// </summary>
        /// <param name="fadeOutTime"></param>
        public void StopShakeCam(float fadeOutTime = 0.2f)
        {
            if (m_ShakeInstance != null)
            {
                m_ShakeInstance.StartFadeOut(fadeOutTime);
            }
        }

        /// <summary>
        /// 平滑放大或缩小
        /// </summary>
        /// <param name="sizeRate"></param>
        /// <param name="duration"></param>
        public void SmoothCam(float sizeRate, float duration = 0.3f)
        {
            if (m_Cam != null)
                m_Cam.DOOrthoSize(m_BaseSize * sizeRate, duration);
        }

        /// <summary>
        /// 抖动一次（从设定强度到0）
        /// </summary>
        /// <param name="magn"></param>
        /// <param name="rough"></param>
        /// <param name="fadeTime"></param>
        public void ShakeExtraOnce(float magn = 0.1f, float rough = 5f, float fadeTime = 0.2f)
        {
            // Fade-in and fade-out both use fadeTime; influences are copied from the child
            // shaker's defaults.
            EZCameraShake.CameraShakeInstance shake = EZCameraShake.CameraShaker.Instance.ShakeOnce(magn, rough, fadeTime, fadeTime);
            shake.PositionInfluence = m_Shaker.DefaultPosInfluence;
            shake.RotationInfluence = m_Shaker.DefaultRotInfluence;
        }
        #endregion
    }
}

/*
 * Controls the player cube's run along a waypoint path with hold-to-boost touch input. LoadPrefeb
 * builds the visual and speed limits from the config of the current player level, on start and on
 * each OnSelectPlayer event. Init parks the cube at a path's start with speed 0; SetPath arms a
 * run, the first touch starts it, holding accelerates and releasing slows it almost to a halt.
 * Hitting a Block explodes the cube and calls LevelControl.DyingLevel; finishing the path opens
 * the box and then sends OnOverLevel.
 */
using UnityEngine;
using Assets.Plugins.Smart2DWaypoints.Scripts;
using DG.Tweening;
using Qarth;
using HedgehogTeam.EasyTouch;
using UnityEngine.SocialPlatforms.Impl;

namespace SydaTia.Game
{
    public class Player : MonoBehaviour
    {
        #region Inspector Variables
        [SerializeField] private WaypointsMover m_Mover;
        [SerializeField] private TrailRenderer m_Renderer;
        [SerializeField] private GameObject m_RenderRoot;
        [SerializeField] private BoxCollider m_Collider;
        /// <summary>
        /// Defaults only; LoadPrefeb overwrites MAX_SPEED and START_SPEED from the cube config.
        /// </summary>
        private float MAX_SPEED = 17f;
        private float MIN_SPEED = 0.01f;
        private float START_SPEED = 3f;
        private ResLoader m_Loader;
        private Path m_Path;
        private bool m_CanMove;
        private bool m_IsStart;
        private bool m_IsBoost;
        private float m_Percent;
        private GameObject m_StartTex;
        private TDCube m_CubeConf;
        #endregion

        public float Percent
        {
            get
            {
                return m_Percent;
            }
        }

        #region MonoBehaviour
        private void Start()
        {
            EasyTouch.On_TouchDown += On_TouchDown;
            EasyTouch.On_TouchUp += On_TouchUp;
            m_Mover.OnPointReached = OnPointReached;
            m_Mover.OneWayFinished += (sender, args) =>
            {
                if (m_StartTex != null)
                {
                    Destroy(m_StartTex);
                    m_StartTex = null;
                }
                TMonoSingleton<LevelControl>.S.stageControl.OpenBox(()=> { TSingleton<EventSystem>.S.Send(EventID.OnOverLevel); });
                m_Path = null;
                m_Mover.IsAlignToDirection = false;
            };
            TSingleton<EventSystem>.S.Register(EventID.OnSelectPlayer, OnSelectPlayer);
            m_Loader = ResLoader.Allocate(GetType().Name);
            LoadPrefeb();
        }

        private void OnDestroy()
        {
            EasyTouch.On_TouchDown -= On_TouchDown;
            EasyTouch.On_TouchUp -= On_TouchUp;
            TSingleton<EventSystem>.S.UnRegister(EventID.OnSelectPlayer, OnSelectPlayer);
        }

        void OnPointReached(int index)
        {
            if (m_Mover.Path == null)
            {
                return;
            }
            // With 10 waypoints this fires at index 8, fixing progress at 100 and turning off
            // touch control before the last point.
            if (index == m_Mover.Path.Waypoints.Count - 2)
            {
                m_Mover.Speed = 3f;
                m_IsBoost = false;
                m_CanMove = false;
                m_IsStart = false;
                m_Percent = 100f;
            }
        }

        void OnSelectPlayer(int key, params object[] args)
        {
            LoadPrefeb();
        }

        void LoadPrefeb()
        {
            if (m_StartTex != null)
            {
                Destroy(m_StartTex);
                m_StartTex = null;
            }
            m_CubeConf = TDCubeTable.GetData(DataClassHandler<GameData>.data.m_MergeData.CurPlayerLevel);
            MAX_SPEED = m_CubeConf.speedMax;
            START_SPEED = m_CubeConf.speed;
            m_RenderRoot.transform.RemoveAllChild();
            // Same p_Player_{level} prefab key as CubeControl, but instantiated directly and put
            // on layer 0 rather than the UI layer.
            GameObject cube = Instantiate(m_Loader.LoadSync("p_Player_" + DataClassHandler<GameData>.data.m_MergeData.CurPlayerLevel) as GameObject);
            cube.transform.SetParent(m_RenderRoot.transform);
            cube.transform.ResetTrans();
            cube.SetAllLayer(0);
            m_Renderer.Clear();
        }

        public void Init(Path path)
        {
            m_RenderRoot.gameObject.SetActive(true);
            m_Mover.Resume();
            m_Collider.gameObject.SetActive(true);
            // Needs at least two waypoints, since the second one is read.
            Vector3 direction = path.Waypoints[1].position - path.Waypoints[0].position;
            transform.rotation = Quaternion.Euler(0, direction.y, 0);
            // Speed 0 keeps the cube parked at the start until SetPath.
            m_Mover.Speed = 0;
            m_Mover.Go(path);
            m_Mover.IsAlignToDirection = true;
            m_Renderer.Clear();
            InitCollider();
            transform.position = path.Waypoints[0].position;
        }

        void InitCollider()
        {
            m_Collider.gameObject.transform.localPosition = Vector3.zero;
            m_Collider.size = new Vector3(1, 1, 1);
            m_Collider.center = new Vector3(0, 0.5f, 0);
            m_Collider.gameObject.transform.rotation = Quaternion.identity;
        }

        public void SetPath(Path path)
        {
            m_Renderer.material.SetColor("_Color", m_CubeConf.color.HexToColor());
            m_Collider.gameObject.SetActive(true);
            m_Percent = 0f;
            // m_IsStart stays false, so Update changes nothing until the first touch down.
            m_CanMove = true;
            m_IsBoost = true;
            m_Path = path;
            m_Mover.Speed = MIN_SPEED;
            m_Mover.Go(m_Path);
            m_IsStart = false;
            m_Mover.Resume();
            m_Mover.IsAlignToDirection = false;
            m_Renderer.Clear();
        }

        public void GetPercent()
        {
            m_Percent = m_Mover.GetPercent();
        }

        private void Update()
        {
            if (m_IsStart)
            {
                GetPercent();
                if (!m_IsBoost && !m_Mover.IsPaused())
                {
                    // Lerp from MIN_SPEED toward the current speed with a small t lands just above
                    // MIN_SPEED: speed 10 at dt 0.02 gives 0.01 + 9.99 × 0.01 ≈ 0.11, so releasing
                    // nearly stops the cube within a frame or two.
                    float speed = Mathf.Lerp(MIN_SPEED, m_Mover.Speed, Time.deltaTime * 0.5f);
                    if (speed > MIN_SPEED)
                    {
                        m_Mover.Speed = speed;
                    }
                }
                else if(m_IsBoost && m_CanMove)
                {
                    // Starts from at least START_SPEED and closes 1.5 × dt of the gap to
                    // MAX_SPEED: with 3 and 17 at dt 0.02, the first frame gives 3 + 14 × 0.03 =
                    // 3.42.
                    float speed = Mathf.Lerp(Mathf.Max(m_Mover.Speed, START_SPEED), MAX_SPEED, Time.deltaTime * 1.5f);
                    m_Mover.Speed = speed;
                }
            }
        }

        /// <summary>
        /// Places a start marker at the player's position under the same parent, tinted with the
        /// cube color; it is destroyed when the path finishes, on explosion, or when the prefab
        /// reloads.
        /// </summary>
        void CreateFirstSquad()
        {
            GameObject prefab = m_Loader.LoadSync("p_StartTex") as GameObject;
            m_StartTex = Instantiate(prefab);
            m_StartTex.GetComponentInChildren<SpriteRenderer>().color = m_CubeConf.color.HexToColor();
            m_StartTex.transform.SetParent(transform.parent);
            m_StartTex.transform.ResetTrans(1.2f);
            m_StartTex.transform.position = transform.position;
            m_StartTex.transform.rotation = Quaternion.Euler(-90, transform.rotation.eulerAngles.y, 0);
        }

        void On_TouchDown(Gesture gesture)
        {
            if (!m_CanMove)
                return;
            // Only the first touch of a run creates the start marker and starts updates; every
            // touch while movable turns boosting back on.
            if (!m_IsStart)
            {
                m_Mover.IsAlignToDirection = true;
                CreateFirstSquad();
                m_IsStart = true;
            }
            m_IsBoost = true;
            TSingleton<EventSystem>.S.Send(EventID.OnTapPlay);
        }

        void On_TouchUp(Gesture gesture)
        {
            if (!m_CanMove)
                return;
            // A release before the run starts is ignored, so the boost flag set by SetPath stays
            // on.
            if (!m_IsStart)
                return;
            m_IsBoost = false;
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.GetComponent<Block>() != null)
            {
                m_Mover.Pause();
                // With the path cleared, OnPointReached returns early from here on.
                m_Mover.Path = null;
                m_CanMove = false;
                Explosion();
                TMonoSingleton<LevelControl>.S.DyingLevel();
            }
        }

        void Explosion()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_END, false);
            CustomExtensions.DoBuzz();
            m_Collider.gameObject.SetActive(false);
            m_RenderRoot.gameObject.SetActive(false);
            // The breaker effect is pooled by EffectControl's init, and PlaySingleEff recycles it
            // after its duration.
            TMonoSingleton<EffectControl>.S.PlaySingleEff("Prefab_BreakerEffect", transform.position);
            m_Mover.Pause();
            if (m_StartTex != null)
            {
                Destroy(m_StartTex);
                m_StartTex = null;
            }
        }
        #endregion
    }
}

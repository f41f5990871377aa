/*
 * Loads and removes the scene content of each level. The player is instantiated once in
 * OnLevelComponmentInit and reused for every level. OnLevelInit maps the current level to a
 * resource ID, loads that level's path, block, scene and mesh, hands the path to the player, and
 * places end markers and a reward box from the path's last two waypoints. OnLevelStart puts the
 * player on the path, OnLevelOver stops camera follow, and OnLevelClean destroys the per-level
 * objects while keeping the player and the mesh filter.
 */
using UnityEngine;
using Qarth;
using Assets.Plugins.Smart2DWaypoints.Scripts;
using Assets.Plugins.Smart2DWaypoints.Scripts.Data;
using System;
using System.Security.Policy;
using LitJson;

namespace SydaTia.Game
{
    public class StageControl : LevelComponment
    {
        [SerializeField]
        Transform m_Root;
        [SerializeField]
        private  MeshFilter m_Mesh;

        private Path m_Path;

        public Player m_Player;
        EndBox m_Box;

        GameObject m_Block;
        GameObject m_EndLeft, m_EndRight;
        GameObject m_Scene;

        protected override void OnLevelComponmentInit()
        {
            GameObject playerObj = GameObject.Instantiate(levelControl.Loader.LoadSync("PlayerCube") as GameObject);
            playerObj.transform.SetParent(m_Root);
            playerObj.transform.ResetTrans(0.7f);
            m_Player = playerObj.GetComponent<Player>();
        }

        
        public override void OnLevelInit()
        {
            const int levelBase = 1000;
            // Maps the level index to resource IDs from 1001 to 1000+MAX_LEVEL and wraps past the
            // end. If MAX_LEVEL were 20, index 19 would give 1020 unchanged, while index 25 would
            // give 1026, then (25 % 20) + 1 = 6, so 1006.
            int currLevelID = TMonoSingleton<LevelControl>.S.m_CurrentLevelID + 1 + levelBase;
            if (currLevelID > Define.MAX_LEVEL + levelBase)
            {
                currLevelID = (currLevelID - levelBase - 1) % Define.MAX_LEVEL + 1;
                currLevelID += levelBase;
            }

            GameObject roadObj = levelControl.Loader.LoadSync(string.Format("LevelPath_{0}", currLevelID)) as GameObject;
            GameObject levelRoad = GameObject.Instantiate(roadObj);
            levelRoad.transform.SetParent(m_Root);
            levelRoad.transform.ResetTrans();
            levelRoad.transform.position += Vector3.up * 0.05f;
            // m_Path must be set before the player, the end markers and the reward box, since all
            // of them read its waypoints; the path needs at least two.
            m_Path = levelRoad.GetComponent<Path>();
            m_Player.Init(m_Path);

            //创建头尾玩法道具
            CreateEndTexture(m_Path);


            GameObject blockObj = levelControl.Loader.LoadSync(string.Format("LevelBlock_{0}", currLevelID)) as GameObject;
            m_Block = GameObject.Instantiate(blockObj);
            m_Block.transform.SetParent(m_Root);
            m_Block.transform.ResetTrans();
            m_Block.transform.position += Vector3.up * 0.55f;

            //creat scene
            GameObject sceneObj = levelControl.Loader.LoadSync(string.Format("LevelScene_{0}", currLevelID)) as GameObject;
            m_Scene = GameObject.Instantiate(sceneObj);
            m_Scene.transform.SetParent(m_Root);
            m_Scene.transform.ResetTrans();

            //creat box
            CreateRewardBox(m_Path.Waypoints[m_Path.WaypointsCount - 2].position, m_Path.Waypoints[m_Path.WaypointsCount - 1].position, 2);

            Mesh mesh = levelControl.Loader.LoadSync(string.Format("LevelMesh_{0}", currLevelID)) as Mesh;
            m_Mesh.mesh = mesh;


            TMonoSingleton<GameCamMgr>.S.AddCamTarget(m_Player.transform);
            TMonoSingleton<GameCamMgr>.S.SetFollowState(true);
        }

        void CreateEndTexture(Path path)
        {
            GameObject end = levelControl.Loader.LoadSync("p_EndTex") as GameObject;
            m_EndLeft = GameObject.Instantiate(end);
            m_EndRight = GameObject.Instantiate(end);
            m_EndLeft.transform.SetParent(m_Root);
            m_EndLeft.transform.ResetTrans(0.6f);
            m_EndRight.transform.SetParent(m_Root);
            m_EndRight.transform.ResetTrans(0.6f);
            var lastNodePos = path.Waypoints[path.WaypointsCount - 1].position;
            var secondLastNodePos = path.Waypoints[path.WaypointsCount - 2].position;
            var direction = lastNodePos - secondLastNodePos;
            // Takes a quarter turn of the last segment in XZ. With the second-last node at the
            // origin and the last at (0,0,4), the perpendicular is (1,0,0), so m_EndLeft lands at
            // (1.05,0.51,0) and m_EndRight at (-1.05,0.51,0), both turned to face the second-last
            // node.
            direction = new Vector3(direction.z, 0, -direction.x);
            float distance = 1.05f;
            Vector3 end1 = secondLastNodePos + direction.normalized * distance + Vector3.up * 0.51f;
            Vector3 end2 = secondLastNodePos - direction.normalized * distance + Vector3.up * 0.51f;
            m_EndLeft.transform.position = end1;
            m_EndRight.transform.position = end2;

            m_EndLeft.transform.LookAtXZ(secondLastNodePos);
            m_EndRight.transform.LookAtXZ(secondLastNodePos);

        }

        void CreateRewardBox(Vector3 pos,Vector3 end,float distance)
        {
            // A unit vector from pos toward end, so the box lands distance past the last waypoint:
            // pos (0,0,0), end (0,0,4) and distance 2 give (0,0,6), which is then raised by 0.45.
            Vector3 direction = -(pos - end).normalized;
            Vector3 targetPos = end + direction * distance;
            GameObject boxObj = GameObject.Instantiate(levelControl.Loader.LoadSync("p_Box") as GameObject);
            m_Box = boxObj.GetComponent<EndBox>();
            m_Box.Init();
            m_Box.transform.SetParent(m_Root);
            // Rotation and position are set after ResetTrans, so they replace whatever it reset.
            m_Box.transform.ResetTrans(5.0f);
            m_Box.transform.rotation = Quaternion.Euler(-90, 48, 0);
            m_Box.transform.position = targetPos + Vector3.up * 0.45f;
        }

        /// <summary>
        /// Needs m_Box from OnLevelInit; the callback is passed on to EndBox.Open.
        /// </summary>
        public void OpenBox(Action callback)
        {
            m_Box.Open(callback);
        }



        public override void OnLevelStart()
        {
            m_Player.SetPath(m_Path);
            TMonoSingleton<GameCamMgr>.S.SetFollowState(true);
        }

        public override void OnLevelPlaying(float dt)
        {
        }

        public override void OnLevelDying()
        {
        }

        public override void OnLevelRevive()
        {
        }

        public override void OnLevelPause()
        {
        }

        public override void OnLevelResume()
        {
        }

        public override void OnLevelOver()
        {
            // OnLevelStart turns follow back on for the next level.
            TMonoSingleton<GameCamMgr>.S.SetFollowState(false);
        }

        public override void OnLevelClean()
        {
            // Only objects created in OnLevelInit are destroyed here; the player and m_Mesh stay
            // for reuse, and Unity removes the destroyed objects at the end of the frame.
            GameObject.Destroy(m_Scene);
            GameObject.Destroy(m_Block);
            GameObject.Destroy(m_Box.gameObject);
            GameObject.Destroy(m_Path.gameObject);
            GameObject.Destroy(m_EndLeft);
            GameObject.Destroy(m_EndRight);
            m_Path = null;
        }
    }
}

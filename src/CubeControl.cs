/*
 * Builds one object pool per player cube level and hands out configured copies from those pools.
 * OnSingletonInit borrows GameplayMgr's loader, so this singleton must first be touched after
 * GameplayMgr.InitGameplay has created that loader, and InitPool must run before LoadGo.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class CubeControl : TMonoSingleton<CubeControl>
    {
        private ResLoader resLoader;
        private const string PRE_FORMAT = "p_Player_{0}";

        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            resLoader = TMonoSingleton<GameplayMgr>.S.ResLoader;
        }

        public void InitPool()
        {
            // Registers 40 pools keyed p_Player_1 through p_Player_40, so LoadGo only finds a pool
            // for levels 1 to 40.
            for (int i = 0; i < 40; i++)
            {
                string format = string.Format(PRE_FORMAT, i+1);
                TMonoSingleton<GameObjectPoolMgr>.S.AddPool(format, CreateCube(i + 1), 2, 1);
            }
        }

        GameObject CreateCube(int level)
        {
            GameObject cube = resLoader.LoadSync(string.Format(PRE_FORMAT, level)) as GameObject;
            cube.SetAllLayer(5);
            return cube;
        }

        public GameObject LoadGo(int level, Transform parent, Vector3 pos, Vector3 euler, Vector3 scale,int layer = 5)
        {
            GameObject obj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate(string.Format(PRE_FORMAT, level));
            obj.transform.SetParent(parent);
            obj.SetLocalPos(pos);
            obj.transform.localEulerAngles = euler;
            obj.transform.localScale = scale;
            obj.SetAllLayer(layer);
            return obj;
        }
    }
}

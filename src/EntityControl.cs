/*
 * Thin wrapper over GameObjectPoolMgr: GetObjByName allocates a pooled object by name and Recycle
 * returns it. InitEntityControl only stores the shared loader passed in by
 * GameplayMgr.InitGamePool.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class EntityControl : TMonoSingleton<EntityControl>
    {
        [SerializeField]
        private Transform m_EffectRoot;

        //资源加载
        private ResLoader m_ResLoader;

        //ui
        private Transform m_TrsSingleTableParent;

        /// <summary>
        /// 初始化表现 control
        /// </summary>
        public void InitEntityControl(ResLoader loader)
        {
            Log.i("InitEntityControl.");
            m_ResLoader = loader;
            Init();
        }

        private void Init()
        {
        }

        public GameObject GetObjByName(string name)
        {            
            GameObject obj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate(name);
            // A failed allocation is logged as an error, yet null is still returned, so callers
            // must check it.
            if(obj == null)
            {
                Log.e("obj==null   name = " + name);
            }

            return obj;
        }

        public void Recycle(GameObject obj)
        {
            TMonoSingleton<GameObjectPoolMgr>.S.Recycle(obj);
        }
    }
}

/*
 * Loads particle effect prefabs into GameObjectPoolMgr pools and plays pooled copies at given
 * positions. InitEffectControl stores the shared loader and pre-pools four effects, so it must run
 * before any other method; GameplayMgr.InitGamePool calls it. Other effects are pooled on demand
 * by GenEffWithPool, which remembers each name it has pooled. An effect is either recycled on a
 * timer (PlaySingleEff) or handed back for the caller to manage.
 */
using System;
using UnityEngine;
using Qarth;
using System.Collections.Generic;

namespace SydaTia.Game
{
    public class EffectControl : TMonoSingleton<EffectControl>
    {
        /// <summary>
        /// Default parent for played effects when no other parent is given.
        /// </summary>
        [SerializeField]
        private Transform m_EffectRoot;
        private ResLoader m_ResLoader;


        /// <summary>
        /// 加载特效资源（预加载）  所有不在动态加载dll表中的特效，使用此方法加载到对象池中
        /// </summary>
        public void InitEffectControl(ResLoader loader)
        {
            Log.i("InitEffectControl.");
            m_ResLoader = loader;
            Init();
        }

        private void Init()
        {
            // 击碎特效
            GameObject effect = m_ResLoader.LoadSync("Prefab_BreakerEffect") as GameObject;
            // This is the effect Player.Explosion plays through PlaySingleEff.
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool(
                "Prefab_BreakerEffect",
                effect,
                20,
                5
            );
            //开箱特效
            effect = m_ResLoader.LoadSync(Define.EFF_OPENBOX) as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool(
                Define.EFF_OPENBOX,
                effect,
                12,
                5
            );
            //神兵之光特效
            effect = m_ResLoader.LoadSync(Define.EFF_TABLE_LIGHT) as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool(
                Define.EFF_TABLE_LIGHT,
                effect,
                12,
                5
            );
            //魔法尘土
            effect = m_ResLoader.LoadSync(Define.EFF_MERGE) as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool(
                Define.EFF_MERGE,
                effect,
                12,
                5
            );
        }

        /// <summary>
        /// 播放特效动作以及移动
        /// </summary>
        /// <param name="p"></param>
        protected void PlayParticleSystem(GameObject p, Vector3 position)
        {
            ParticleSystem ps = p.GetComponent<ParticleSystem>();
            // Clearing before reparenting and playing removes particles left over from the
            // object's previous use.
            ps.Clear();

            ps.transform.SetParent(m_EffectRoot);
            ps.transform.position = position;

            ps.Play();
        }

        /// <summary>
        /// 计算特效播放长度
        /// </summary>
        /// <param name="ps"></param>
        /// <returns></returns>
        private float ParticleSystemLength(ParticleSystem ps)
        {
            // Result in seconds: -1 for a looping system, 0 when emission is off, otherwise start
            // delay plus lifetime, or plus the larger of duration and lifetime when rate over
            // distance is positive; delay 0.5, lifetime 1, duration 2 gives 1.5 or 2.5.
            float len = 0;
            if(ps.emission.enabled)
            {
                if(ps.main.loop)
                {
                    return -1;
                }

                float setLen = 0f;                
                if(ps.emission.rateOverDistanceMultiplier <= 0)
                {
                    setLen = ps.main.startDelayMultiplier + ps.main.startLifetimeMultiplier;
                }
                else
                {
                    setLen = ps.main.startDelayMultiplier + Mathf.Max(ps.main.duration, ps.main.startLifetimeMultiplier);
                }

                if (setLen > len)
                {
                    len = setLen;
                }
            }
            return len;
        }

        #region 动态加载特效 （资源尽量不常驻内存）
        /// <summary>
        /// 把非经常显示的动态加载特效放入池管理
        /// </summary>
        /// <param name="effName">特效ky</param>
        private List<string> m_LstDynamicEffs = new List<string>(); //记录动态加载特效

        public void GenEffWithPool(string effName, int maxCount = -1)
        {
            // The list keeps a second pool from being created for the same name; names pooled in
            // Init are not in it.
            if(!m_LstDynamicEffs.Contains(effName))
            {
                GameObject effect = m_ResLoader.LoadSync(effName) as GameObject;

                TMonoSingleton<GameObjectPoolMgr>.S.AddPool(
                    effName,
                    effect,
                    maxCount,
                    3
                );

                m_LstDynamicEffs.Add(effName);
            }
        }

        /// <summary>
        /// 节点位置的特效
        /// </summary>
        public ParticleCtrller PlayUIEffect(Transform trans, string effName, Vector3 pos, float scale = 1f)
        {
            // Creates the pool on first use, so the name only needs to be loadable by m_ResLoader.
            GenEffWithPool(effName);

            GameObject obj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate(effName);
            // Returns null instead of continuing when the pool yields nothing.
            if (obj == null)
            {                
                return null;
            }

            obj.AddMissingComponent<ParticleCtrller>();

            obj.transform.SetParent(trans);
            obj.SetAllLayer(5);
            // Scale is written only for non-default values; otherwise the object keeps the local
            // scale it already has.
            if(scale != 1f)
                obj.transform.localScale = Vector3.one * scale;
            // Position is set in world space after parenting, so the parent's transform does not
            // offset it.
            obj.transform.position = pos;
            return obj.GetComponent<ParticleCtrller>();
        }


        /// <summary>
        /// 播放单个动态加载特效
        /// </summary>
        public void PlaySingleEff(string effName, Vector3 localpos, Transform trsParent = null,float scale = 1f)
        {
            // No pool is created here, so effName must already be pooled, by Init or an earlier
            // GenEffWithPool.
            GameObject effect = TMonoSingleton<GameObjectPoolMgr>.S.Allocate(effName);
            if (trsParent != null)
            {
                effect.transform.SetParent(trsParent);
            }
            else
            {
                effect.transform.SetParent(m_EffectRoot);
            }

            if (scale != 1f)
                effect.transform.localScale = Vector3.one * scale;
            // Although named localpos, the value is assigned as a world position.
            effect.transform.position = localpos;

            ParticleSystem ps = effect.GetComponent<ParticleSystem>();

            //  计算特效播放时长
            float time = ps.main.duration;

            //发布定时回收
            ps.Play();
            TMonoSingleton<Timer>.S.Post2Scale((q) =>
            {
                TMonoSingleton<GameObjectPoolMgr>.S.Recycle(effect);
            }, time);
        }

        public ParticleSystem GetPlayEff(string effName,Transform trsParent = null)
        {
            // Nothing here recycles the object; the caller must return it, for example through
            // EntityControl.Recycle.
            GameObject effect = TMonoSingleton<GameObjectPoolMgr>.S.Allocate(effName);
            if (trsParent != null)
            {
                effect.transform.SetParent(trsParent);
            }

            ParticleSystem ps = effect.GetComponent<ParticleSystem>();
            ps.Play();

            return ps;
        }
        #endregion
    }
}

/*
 * Render component holding a ResLoader passed to its constructor; its OnDestory override is empty.
 */
using DG.Tweening;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class EntityRenderCompo : BaseComponent
    {
        protected ResLoader m_Loader;
        
        public EntityRenderCompo(ResLoader loader)
        {
            m_Loader = loader;
        }
        
        public override void OnDestory()
        {
           
        }
        
    }
}

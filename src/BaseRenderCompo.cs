/*
 * A render component that passes its resource loader to EntityRenderCompo and adds a protected
 * body GameObject field for subclasses.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class BaseRenderCompo : EntityRenderCompo
    {
        protected GameObject m_ObjBody;

        public BaseRenderCompo(ResLoader loader) : base(loader)
        {
        }
        
        public override void InitComponent(EntityBase owner)
        {
            base.InitComponent(owner);
        }
    }
}

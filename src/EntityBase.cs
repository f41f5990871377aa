using System.Collections.Generic;

namespace SydaTia.Game
{
    /// <summary>
    /// An entity ticked by EntityMgr: a list of BaseComponent parts, each bound to it when added.
    /// </summary>
    public class EntityBase
    {
        protected List<BaseComponent> m_Components = new List<BaseComponent>();

        public int EntityID { get; set; }

        public void AddComponent(BaseComponent component)
        {
            component.InitComponent(this);
            m_Components.Add(component);
            component.Start();
        }

        public virtual void Tick(float deltaTime)
        {
            for (int i = 0; i < m_Components.Count; i++)
            {
                m_Components[i].Tick(deltaTime);
            }
        }

        public virtual void Dispose()
        {
            for (int i = 0; i < m_Components.Count; i++)
            {
                m_Components[i].OnDestory();
            }
            m_Components.Clear();
        }
    }
}

/*
 * Singleton registry that gives each registered entity a sequential ID and ticks every registered
 * entity in registration order.
 */
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    public class EntityMgr : TSingleton<EntityMgr>
    {
        List<EntityBase> _entities = new List<EntityBase>();

        int _nCounter = 0;

        public void RegisterEntity(EntityBase entity)
        {
            // IDs start at 0 and are never reused; unregistering does not decrement the counter.
            entity.EntityID = _nCounter++;
            _entities.Add (entity);
        }

        public void UnRegisterEntity(EntityBase entity)
        {
            _entities.Remove(entity);
            entity.Dispose();
        }

        public void Tick(float fDeltaTime)
        {
            for(int i = 0; i< _entities.Count ; i++)
            {
                _entities[i].Tick(fDeltaTime);
            }
        }
    }
}

/*
 * Entity component base: InitComponent stores the owner entity; Start, Tick, OnDestory and
 * OnDrawGizmos are empty virtual hooks.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public class BaseComponent 
	{
        protected EntityBase m_Owner;

		public virtual void InitComponent(EntityBase owner)
		{
			m_Owner = owner;
		}

		public virtual void Start()
		{
			
		}

		public virtual void Tick(float deltaTime)
		{

		}

		public virtual void OnDestory()
		{
			
		}
	
		public virtual void OnDrawGizmos()
		{

		}


	}
}

/*
 * Component that gives its owner entity a state machine, created in InitComponent and advanced on
 * each Tick.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public class EntityFSMCompo : BaseComponent 
	{
		protected FSMStateMachine<EntityBase> m_FSMEntity;

		public FSMStateMachine <EntityBase> fsmMachine
		{
			get { return m_FSMEntity; }
		}
		public override void InitComponent(EntityBase owner)
		{
			base.InitComponent(owner);
			m_FSMEntity =
			   new FSMStateMachine<EntityBase>(m_Owner);
			m_FSMEntity.stateFactory =
			   new FSMStateFactory<EntityBase>(false);
		}
		public override void Tick(float deltaTime)
		{
		     // Guards against Tick being called before InitComponent, when no machine exists yet.
		     if(m_FSMEntity != null)
			    m_FSMEntity.UpdateState(deltaTime);
		}
	}
}

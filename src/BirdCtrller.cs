/*
 * Plays a Spine bird that flies until hit, then drops a gem and reports when the drop ends. Init
 * restores the normal loop; OnHit switches the loop, speeds playback and starts the gem; the
 * completion handler removes itself so collectedCB fires once per hit, then reattaches the gem.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

namespace SydaTia.Game
{
	public class BirdCtrller : MonoBehaviour
	{
		public SkeletonAnimation animBody;
		public SkeletonAnimation animGem;

		public System.Action collectedCB = null;
		
		private float					m_Speed = 0f;
		public bool IsHit { get { return m_IsHit; } }
		
		private bool					m_IsHit = false;
		
		public void Init()
		{
			m_IsHit = false;
			animBody.AnimationState.SetAnimation(0, "fly_ylp", true);
			animBody.timeScale = 1f;
			animGem.gameObject.SetActive(false);
		}

		public void OnHit()
		{
			m_IsHit = true;
			animBody.timeScale *= 1.5f;
			animBody.AnimationState.SetAnimation(0, "fly_wlp", true);
			animGem.AnimationState.SetAnimation(0, "drop_lp", false);
			animGem.gameObject.SetActive(true);
			// Moving the gem under the bird's parent stops it from following the bird while it
			// drops.
			animGem.transform.SetParent(transform.parent);
			animGem.AnimationState.Complete += OnCompleteCheck;
		}
		
		void OnCompleteCheck (TrackEntry entry)
		{
			animGem.AnimationState.Complete -= OnCompleteCheck;
			if (null != collectedCB)
				collectedCB();
			animGem.transform.SetParent(transform);
		}
	}
}

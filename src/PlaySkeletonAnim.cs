/*
 * Plays Spine animations on this object's SkeletonGraphic, using track 0 only. The AnimationState
 * is cached in Awake, so the play methods depend on Awake having run first. PlayAnim replaces
 * whatever is on the track, while AddAnim queues after it. Both can call a callback when their own
 * entry completes.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

namespace SydaTia.Game
{
    public class PlaySkeletonAnim : MonoBehaviour
    {
        [SpineAnimation]
        public string Animation1Name;
    
        [SpineAnimation]
        public string Animation2Name;
        SkeletonGraphic skeletonGraphic;
        protected Spine.AnimationState state;
    
        public virtual void Awake() {
            skeletonGraphic = GetComponent<SkeletonGraphic>();
            state = skeletonGraphic.AnimationState;
            Debug.LogError("Animation1Name  = "+Animation1Name);
        }

        public void PlayAnim(string anim, bool loop = true, System.Action onEnd = null) {
            // SetAnimation replaces the current animation on track 0 at once.
            var track=this.state.SetAnimation(0, anim, loop);
            track.Complete += 
                entry =>
                {
                    // Spine raises Complete at the end of every loop, so a looping animation calls
                    // onEnd once per cycle.
                    if (track == entry)
                    {
                        if(onEnd!=null)
                            onEnd();
                    }
                };
        }

        public void AddAnim(string anim, bool loop ,float delay, System.Action onEnd) {
            // The animation is queued after the current entry on track 0 and starts delay seconds
            // later.
            var track = this.state.AddAnimation(0, anim,  loop,  delay);
            track.Complete += 
                entry =>
                {
                    if (track == entry)
                    {
                        if(onEnd!=null)
                            onEnd();
                    }
                };
        }
    }
}

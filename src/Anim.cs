/*
 * Static helpers that build DOTween Sequences for UI transforms: a breathing pulse, a jelly
 * bounce, a one-shot pop, a rotate wobble, an enlarge-and-fade, a pop-in show, a vertical bob and
 * a twinkle. Each returns its Sequence so the caller can chain it, delay it further or kill it.
 * Several helpers first force the transform or Image into a fixed start state (zero scale,
 * transparent colour) so the tween always begins from the same point. A loop count of -1 makes
 * DOTween repeat the Sequence forever.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;

namespace SydaTia.Game
{
    public class Anim
    {
        /// <summary>
        /// Scales are taken from localScale at call time. From scale 1 the object snaps to 0.95 and
        /// then cycles 0.95 → 1.1 → 0.95. With duration 0.5 each cycle lasts 1 s.
        /// </summary>
        public static Sequence PlayBreathEffect(Transform transform, float duration, float delay, int loop = -1)
        {
            var curScale = transform.localScale;
            var minScale = curScale * 0.95f;
            transform.localScale = minScale;
            return DOTween.Sequence()
                .Append(transform.DOScale(curScale * 1.1f, duration).SetEase(Ease.InOutSine))
                .Append(transform.DOScale(minScale, duration).SetEase(Ease.InOutSine))
                .SetLoops(loop).SetEase(Ease.Linear).SetDelay(delay);
        }

        /// <summary>
        /// The ease is set on the whole Sequence, so InOutBounce shapes the full grow-and-return
        /// cycle. For example, s = 1.2 from scale 1 runs 1 → 1.2 → 1.
        /// </summary>
        public static Sequence PlayJellyEffect(Transform transform, float s, float dur,int loop = -1) {
            Vector3 target = transform.localScale;
            // Each half takes dur, so a cycle lasts 2 × dur.
            return DOTween.Sequence()
                  .Append(transform.DOScale(target * s, dur))
                  .Append(transform.DOScale(target, dur))
                  .SetLoops(loop).SetEase(Ease.InOutBounce);
        }

        /// <summary>
        /// The current scale is ignored; the object always grows to 1.1 and settles back at exactly
        /// Vector3.one. It plays once and lasts 2 × dur.
        /// </summary>
        public static Sequence PlayShakeEffect(Transform transform, float dur)
        {
            Vector3 target = Vector3.one;
            return DOTween.Sequence()
                  .Append(transform.DOScale(target * 1.1f, dur))
                  .Append(transform.DOScale(target, dur))
                  .SetLoops(1).SetEase(Ease.OutBack);
        }

        /// <summary>
        /// The object tilts by degree about local z, returns to its starting Euler angles, then
        /// tilts by -degree and returns again. That gives four legs of duration each, so one cycle
        /// is 4 × duration.
        /// </summary>
        public static Sequence PlayRotateEffect(Transform transform, float degree, float duration, int loop = -1) {
            var curRotation = transform.localRotation;
            return DOTween.Sequence()
               .Append(transform.DOLocalRotate(new Vector3(0, 0, degree), duration, RotateMode.LocalAxisAdd))
               .Append(transform.DOLocalRotate(curRotation.eulerAngles, duration, RotateMode.Fast))
               .Append(transform.DOLocalRotate(new Vector3(0, 0, -degree), duration, RotateMode.LocalAxisAdd))
               .Append(transform.DOLocalRotate(curRotation.eulerAngles, duration, RotateMode.Fast))
               .SetLoops(loop);
        }

        /// <summary>
        /// Needs an Image on the same transform. The fade to 0.3 alpha is started outside the
        /// Sequence, so it runs alongside the scale-up to 1.3. The Sequence then fades the Image
        /// back to 0.
        /// </summary>
        public static Sequence PlayLargenEffect(Transform transform, float duration) {
            transform.localScale = Vector3.zero;
            var img = transform.GetComponent<Image>();
            img.color = new Color(1,1,1,0);
            img.DOFade(0.3f, duration);
            return DOTween.Sequence()
                .Append(transform.DOScale(Vector3.one * 1.3f, duration))
                .Append(img.DOFade(0, duration))
                .SetLoops(1).SetEase(Ease.Linear);

        }

        /// <summary>
        /// Activates the object, then pops it from zero to 110% of scale and back to scale. With
        /// scale 1 and duration 0.2 it peaks at 1.1 after 0.2 s and rests at 1 after 0.4 s, counted
        /// after delay.
        /// </summary>
        public static Sequence PlayUIShow(Transform transform, float scale, float duration, float delay = 0) {
            transform.gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            return DOTween.Sequence()
                .Append(transform.DOScale(Vector3.one * scale * 1.1f, duration))
                .Append(transform.DOScale(Vector3.one * scale, duration))
                .SetLoops(1).SetEase(Ease.Linear).SetDelay(delay);
        }

        /// <summary>
        /// Bobs endlessly around the starting local y. With y = 0 and range 10 the legs go to 10,
        /// 0, -10 and 0, each taking duration.
        /// </summary>
        public static Sequence PlayMoveUpDown(Transform transform, float range, float duration) {
            var curPos = transform.localPosition;
            return DOTween.Sequence()
                .Append(transform.DOLocalMoveY(curPos.y + range, duration))
                .Append(transform.DOLocalMoveY(curPos.y, duration))
                .Append(transform.DOLocalMoveY(curPos.y - range, duration))
                .Append(transform.DOLocalMoveY(curPos.y, duration))
                .SetLoops(-1).SetEase(Ease.Linear);
        }

        /// <summary>
        /// The fade-in to full alpha is a separate tween that runs alongside the scale-up. The
        /// Sequence then fades the Image out and loops forever.
        /// </summary>
        public static Sequence PlayShine(Image image,float dur,float delay,float scale) {
            image.gameObject.transform.localScale = Vector3.zero;
            image.color = new Color(1,1,1,0);
            image.DOFade(1, dur);
            return  DOTween.Sequence()
                .Append(image.gameObject.transform.DOScale(Vector3.one, dur))
                .Append(image.DOFade(0, dur))
                .SetLoops(-1).SetEase(Ease.InOutQuad).SetDelay(delay);
        }
    }
}

/*
 * Pops the object in with an elastic scale from zero to full size over one second, then spins it
 * around Z at speed degrees per second while enabled.
 */
using DG.Tweening;
using UnityEngine;


namespace SydaTia.Game
{
    public class MentionRotateCtrller : MonoBehaviour
    {
        public float speed;
        private bool m_Activate = false;

        private void OnEnable()
        {
            m_Activate = false;
            this.transform.localScale = Vector3.zero;
            // Kills any running scale tween so a quick re-enable restarts from zero.
            this.transform.DOKill();
            this.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutElastic).OnComplete(() => {
                m_Activate = true;
            });
        }

        private void Update()
        {
            if (m_Activate)
            {
                this.transform.localEulerAngles += Time.deltaTime * new Vector3(0, 0, speed);
            }
        }

        private void OnDisable()
        {
            m_Activate = false;
            this.transform.DOKill();
        }
    }
}

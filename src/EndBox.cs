/*
 * Animates a box lid: Init snaps the head transform back to identity rotation, and Open tweens it
 * to -120 degrees about local Y over 0.7 seconds before running the callback.
 */
using UnityEngine;
using System;
using DG.Tweening;

namespace SydaTia.Game
{
    public class EndBox : MonoBehaviour
    {
        [SerializeField] Transform m_GoHead;

        public void Init()
        {
            m_GoHead.localRotation = Quaternion.identity;
        }

        public void Open(Action callback)
        {
            m_GoHead.DOLocalRotate(new Vector3(0, -120, 0), 0.7f).OnComplete(() =>
            {
                callback?.Invoke();
            });
        }
    }
}

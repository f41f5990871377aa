/*
 * At Start, begins an endless 0.8 s twinkle on this object's Image, with a random start delay
 * between 0.1 and 1.7 s so several stars start out of step.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class StarSprite : MonoBehaviour
    {
        Image m_Image;

        void Start()
        {
            m_Image = GetComponent<Image>();
            Anim.PlayShine(m_Image, 0.8f, RandomHelper.Range(0.1f, 1.7f), RandomHelper.Range(0.9f,1.2f));     
        }
    }
}

/*
 * Plays a lightning flicker on a mesh by changing its material alpha: each enable starts a run of
 * three bursts of quick flashes, with a random rest of 4 to 6 seconds after each burst. Update
 * drives the state from the shared timer, where m_RestingTime below zero means a burst is flashing
 * and anything else means a rest is running.
 */
using System;
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class LighteningCtrller : MonoBehaviour
    {
        public MeshRenderer renderer;

        readonly Color m_Clear = new Color(1f, 1f, 1f, 0);
        readonly Color m_Weak = new Color(1f,1f,1f, 0.4f);
        readonly Color m_Strong = new Color(1f, 1f, 1f, 0.6f);
        float m_Timer = 0f;
        float m_RestingTime = -1;
        int m_LightingCount = 0;
        int m_TotalCount;

        void Awake()
        {
            // Draws the flash above renderers with a lower sorting order.
            renderer.sortingOrder = 50;
        }
        private void OnEnable()
        {
            renderer.material.color = m_Weak;
            m_Timer = 0f;
            m_RestingTime = -1;
            m_LightingCount = RandomHelper.Range(5, 8);
            // Three bursts per enable; once this reaches zero Update does nothing until the next
            // OnEnable.
            m_TotalCount = 3;
        }

        void Update()
        {
            if (renderer != null && m_TotalCount > 0)
            {
                m_Timer += Time.deltaTime;
                if (m_RestingTime < 0)
                {
                    // One flash step every 0.05 seconds. With a count of 6 the steps go
                    // strong-or-weak, clear, strong-or-weak, clear and so on, because an even
                    // count shows a color and an odd count shows clear.
                    if (m_LightingCount > 0 && m_Timer > 0.05f)
                    {
                        var color = RandomHelper.Range(0, 2) > 0 ? m_Strong : m_Weak;
                        renderer.material.color = m_LightingCount % 2 == 0 ? color : m_Clear;
                        m_LightingCount--;
                        m_Timer = 0f;
                        if (m_LightingCount <= 0)
                        {
                            m_RestingTime = RandomHelper.Range(4f, 6f);
                            m_TotalCount--;

                            // Ensures the rest, and the end of the last burst, start from
                            // invisible whatever the final step showed.
                            renderer.material.color = m_Clear;
                        }
                    }
                }
                else
                {
                    if (m_Timer > m_RestingTime)
                    {
                        m_RestingTime = -1f;
                        m_LightingCount = RandomHelper.Range(5, 8);
                        m_Timer = 0f;
                    }
                }
            }
        }
    }

}

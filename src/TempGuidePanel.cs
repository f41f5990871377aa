/*
 * Tutorial hand. On open, it moves the hand along `points` on a looping 2-second Catmull-Rom path.
 * The panel hides after the path completes three times or on the first EasyTouch touch. The touch
 * handler is subscribed on open and removed when hiding begins and before destroy.
 */
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class TempGuidePanel : AbstractAnimPanel
    {
        public Vector3[] points;
        [SerializeField] private Image m_Hand;
        [SerializeField] private Image m_ImgWave;
        [SerializeField] private Button m_BtnCloseMask;
        
        private int m_Count;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_Count = 0;
            // The mask button and wave image start hidden, and nothing shown here turns them on.
            m_BtnCloseMask.gameObject.SetActive(false);
            m_ImgWave.gameObject.SetActive(false);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            EasyTouch.On_TouchStart += OnTouchStart;
            if (points != null && points.Length != 0)
            {
                // SetLoops(-1) repeats the path with no end, so only the DOKill calls stop it.
                m_Hand.GetComponent<RectTransform>().DOLocalPath(points,2f, PathType.CatmullRom , PathMode.Full3D,10)
                    .SetLoops(-1, LoopType.Restart)
                    .OnStepComplete(() =>
                    {
                        // m_Count is reset only in OnUIInit, so counts carry over if this instance
                        // opens again. Completions 1 and 2 pass, and the third one hides the
                        // panel.
                        m_Count += 1;
                        if (m_Count > 2)
                        {
                            HideSelfWithAnim();
                            m_Hand.GetComponent<RectTransform>().DOKill();
                        }
                    });
            }
        }

        protected override void BeforDestroy()
        {
            base.BeforDestroy();
            m_BtnCloseMask.onClick.RemoveAllListeners();
            EasyTouch.On_TouchStart -= OnTouchStart;
        }

        protected override void OnPanelHideBegin()
        {
            base.OnPanelHideBegin();
            // Unsubscribing when the hide begins stops further touches from calling
            // HideSelfWithAnim again during the hide.
            EasyTouch.On_TouchStart -= OnTouchStart;
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        private void OnTouchStart(Gesture ges)
        {
            HideSelfWithAnim();
            m_Hand.GetComponent<RectTransform>().DOKill();
        }
    }
}

/*
 * Waiting panel whose loading image spins without end once the UI is set up.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;
using DG.Tweening;

namespace SydaTia.Game
{
    // 等待面板
    public class WaittingPanel : AbstractPanel
    {
        [SerializeField]
        Image m_ImgLoading;

        /// <summary>
        /// UI初始化，仅调用一次
        /// </summary>
        protected override void OnUIInit()
        {
            base.OnUIInit();
            // Turns one full circle every 5 seconds: FastBeyond360 lets the 360-degree target
            // count as a whole turn, and SetLoops(-1) repeats it forever, so the tween is started
            // here in the one-time init so that it is not stacked again.
            m_ImgLoading.transform.DOLocalRotate(new Vector3(0, 0, 360), 5, RotateMode.FastBeyond360).SetLoops(-1);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        private void OnClickClose()
        {

        }
    }
}

/*
 * Once, at Start, moves this object down by offset (60 by default) whenever GameplayMgr reports
 * ScreenRateOverHalfOne as false.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game {
    public class UIFitTools : MonoBehaviour {

        [SerializeField]
        private float offset = 60f;

        void Start() {
            if (!GameplayMgr.S.ScreenRateOverHalfOne)
            {
                transform.SetLocalY(transform.localPosition.y - offset);
            }
        }
    }
}

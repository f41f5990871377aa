/*
 * Places two UI elements side by side so that, as a pair, they are centred on local x = 0. Their
 * preferred widths plus a gap decide where each one goes.
 */
using Qarth;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class UICenterHelper
    {
        public static void CenterImageWithText(Image img, Text text, float offset)
        {
            var txtW = text.preferredWidth;
            var imgW = img.preferredWidth;

            // With imgW 40, txtW 100 and offset 10, the total width is 150 and startX is -75. The
            // image centre lands at -55 and the text x at -25.
            float startX = -(txtW + imgW + offset) * 0.5f;
            var vec = img.transform.localPosition;
            vec.x = startX + imgW * 0.5f;
            img.transform.localPosition = vec;

            vec = text.transform.localPosition;
            // The text is placed at its left edge rather than its centre, so this layout assumes a
            // left-aligned text pivot.
            vec.x = startX + imgW + offset;
            text.transform.localPosition = vec;
        }

        public static void CenterTextWithText(Text textOne, Text textTwo, float offset)
        {
            var txtW1 = textOne.preferredWidth;
            var txtW2 = textTwo.preferredWidth;

            float startX = -(txtW1 + txtW2 + offset) * 0.5f;
            var vec = textOne.transform.localPosition;
            // textOne is positioned by its centre.
            vec.x = startX + txtW1 * 0.5f;
            textOne.transform.localPosition = vec;

            vec = textTwo.transform.localPosition;
            // textTwo is positioned by its left edge, which begins after textOne plus the gap.
            vec.x = startX + txtW1 + offset;
            textTwo.transform.localPosition = vec;
        }
    }
}

/*
 * Samples a multi-stop color gradient: the colors are spaced evenly over 0 to 1, and
 * CalculateColor blends the two stops around the fraction linearly, channel by channel including
 * alpha.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class ColorGradientHelper
    {
        public static Color CalculateColor(Color[] colors, float precent)
        {
            if (precent >= 1.0f)
                return colors[colors.Length - 1];
            // With three colors delta is 0.5; for 0.75, start_idx is 1 and gap is 0.5, an even mix
            // of colors[1] and colors[2].
            float delta = 1.0f / (colors.Length - 1);
            int start_idx = (int)(precent / delta);
            if (start_idx >= colors.Length - 1)
                return colors[colors.Length - 1];

            float start_val = delta * start_idx;
            float gap = (precent - start_val) / delta;

            Color startColor = colors[start_idx];
            Color endColor = colors[start_idx + 1];

            float lerpPercent = 1f - gap;
            float r, g, b, a;

            r = startColor.r * lerpPercent + endColor.r * gap;
            g = startColor.g * lerpPercent + endColor.g * gap;
            b = startColor.b * lerpPercent + endColor.b * gap;
            a = startColor.a * lerpPercent + endColor.a * gap;

            return new Color(r, g, b, a);
        }
    }
}

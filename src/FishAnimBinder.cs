/*
 * Switches a fish's shadow between a sprite and a Spine version, and between the shadow and the
 * upper body animation.
 */
using UnityEngine;
using Spine.Unity;
using Qarth;

namespace SydaTia.Game
{
	public class FishAnimBinder : MonoBehaviour
	{
		public SpriteRenderer sprShadow;
		public SkeletonAnimation animShadow;
		public SkeletonAnimation animUp;
		
		public void SwitchQuality(bool high)
		{
			if (sprShadow != null)
				sprShadow.gameObject.SetActive(!high);

			animShadow.gameObject.SetActive(high);
		}
		/// <summary>
		/// 设置显示阴影, 取消阴影
		/// </summary>
		/// <param name="state">State.</param>
		public void SetShadowState(bool state)
		{
			if (sprShadow)
			{
				sprShadow.gameObject.SetActive(state);
			}
            // A shadow that is on hides the animUp renderer, and off shows it, so only one of the
            // two is drawn.
            animShadow.GetComponent<Renderer>().enabled = state;
            animUp.GetComponent<Renderer>().enabled = (!state);
		}
		
		public void LoadSprite(ResLoader loader, string spr)
		{
			if (sprShadow != null)
			{
                // A sortingOrder of -10 draws the sprite shadow beneath renderers with a higher
                // order in its layer.
                sprShadow.sortingOrder = -10;
				sprShadow.transform.rotation = Quaternion.Euler(0, 0, -90);
			}
		}
	}
}

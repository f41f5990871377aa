using Qarth;
using UnityEngine;
namespace SydaTia.Game
{
	/// <summary>
	/// Opens a clip overlay around a target UI element, passing the target's RectTransform, a
	/// radius and an offset to the child `UIClipImage`.
	/// </summary>
	public class UIClipPanel : AbstractPanel
	{
		UIClipImage m_ClipImage;

		protected override void OnUIInit()
		{
			base.OnUIInit();

			m_ClipImage = GetComponentInChildren<UIClipImage>();
		}

		protected override void OnPanelOpen(params object[] args)
		{
			// Arguments must be a Transform, a boxed float and a boxed Vector3 in that order,
			// because each unboxing cast needs the exact type.
			Transform tf = (Transform)args[0];
			float radius = (float)args[1];
			Vector3 offset = (Vector3)args[2];
			RectTransform rectTf = tf.GetComponent<RectTransform>();

			m_ClipImage.ShowClip(rectTf, radius, offset);
		}
	}
}

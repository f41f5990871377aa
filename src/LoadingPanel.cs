using DG.Tweening;
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	/// <summary>
	/// Fades a full-screen mask in when opened and out through `CloseSelf`, then closes the panel.
	/// The fade-in duration comes from `args[0]` and defaults to 1 second.
	/// </summary>
	public class LoadingPanel : AbstractAnimPanel
	{
		[SerializeField] private Image m_ImgMask;

		#region public function
		protected override void OnUIInit()
		{
			base.OnUIInit();
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);

			// Stops a running fade and starts from a clear mask, so reopening never continues a
			// half-finished fade.
			m_ImgMask.DOKill();
			m_ImgMask.color = Color.clear;

			float duration = 1;
			if(null != args && 0 != args.Length)
			{
				// The first argument is parsed from its string form, so both a number and a
				// numeric string work.
				duration = float.Parse(args[0].ToString());
			}
			m_ImgMask.DOFade(1, duration);
		}

		public void CloseSelf(float duration)
		{
			m_ImgMask.DOKill();
			// The panel hides only after the mask has faded out fully, and the hide completion
			// then closes it.
			m_ImgMask.DOFade(0, duration).OnComplete(() =>
			{
				HideSelfWithAnim();
			}) ;
		}

		protected override void OnPanelShowComplete()
		{
			base.OnPanelShowComplete();

		}

		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
			CloseSelfPanel();
		}
		#endregion
	}
}

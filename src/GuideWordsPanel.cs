using DG.Tweening;
using Qarth;
using UnityEngine;
using UnityEngine.UI;
namespace SydaTia.Game
{
	/// <summary>
	/// Shows a guide title and text frame and slides the frame to a target position. The title and
	/// text come from language keys in `args[1]` and `args[2]`, and the position from `args[3]`. An
	/// optional `args[4]` decides whether the mask button is shown.
	/// </summary>
	public class GuideWordsPanel : AbstractAnimPanel
	{
		[SerializeField] new Button m_BtnMask;
		[SerializeField] private Text m_TxtTitle;
		[SerializeField] private Text m_TxtWords;
		[SerializeField] protected Transform m_TrsWordsFrame;
		[SerializeField] protected Vector3 m_TarPos;

		protected Vector3 m_OldPos = Vector3.zero;

		#region private function
		protected override void OnPanelOpen(params object[] args)
		{
			// Fewer than four arguments leave the panel exactly as it was.
			if (null == args || args.Length < 4)
			{
				return;
			}

			m_TxtTitle.text = TDLanguageTable.Get(args[1].ToString());
			m_TxtWords.text = TDLanguageTable.Get(args[2].ToString());

			// The "x|y" string becomes a Vector2, so the target's z is 0.
			m_TarPos = Helper.String2Vector2(args[3].ToString(), '|');

			m_BtnMask.gameObject.SetActive(true);

			if(args.Length > 4)
			{
				bool isShowMask = bool.Parse(args[4].ToString());
				m_BtnMask.gameObject.SetActive(isShowMask);
			}

            // Calling `Update` directly starts the slide now instead of waiting for the next
            // frame.
            Update();
        }

		private void Update()
		{
			// Unity also calls this every frame. A tween starts only when x or y differs from the
			// last target, so an unchanged position is not re-animated.
			if (m_TarPos.x != m_OldPos.x || m_TarPos.y != m_OldPos.y)
			{
				m_TrsWordsFrame.transform.DOKill();
				m_TrsWordsFrame.transform.DOLocalMove(m_TarPos, 0.3f);
				m_OldPos = m_TarPos;
			}
		}

		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
			CloseSelfPanel();
		}
		#endregion
	}
}

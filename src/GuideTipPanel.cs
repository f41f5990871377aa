/*
 * Steps through a list of guide pages, one page visible at a time. Each tap on the background
 * moves to the next page, and a tap past the last page closes the panel.
 */
using Qarth;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace SydaTia.Game
{
	public class GuideTipPanel : AbstractAnimPanel
	{
		[SerializeField] private Button m_BtnBg;
		[SerializeField] private List<GameObject> m_Guides;

		private int m_CurrentIndex;

		#region override function
		protected override void OnUIInit()
		{
			base.OnUIInit();

			m_BtnBg.onClick.AddListener(OnClickBg);
		}

		protected override void OnOpen()
		{
			base.OnOpen();
			ShowPage();
		}

		protected override void OnClose()
		{
			base.OnClose();
		}

		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
			CloseSelfPanel();
		}
		#endregion

		#region private function
		private void OnClickBg()
		{
			m_CurrentIndex++;

			// Once the index passes the last page the panel closes, and no page is activated.
			if (m_CurrentIndex > m_Guides.Count - 1)
			{
				this.CloseSelfPanel();
				return;
			}

			ShowPage();
		}

		private void ShowPage()
		{
			for (int i = 0; i < m_Guides.Count; i++)
			{
				// Activates only the page at the current index and deactivates the rest.
				m_Guides[i].SetActive(i == m_CurrentIndex);
			}
		}
		#endregion
	}
}

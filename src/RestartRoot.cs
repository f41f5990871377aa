using DG.Tweening;
using Qarth;
using UnityEngine;
using UnityEngine.UI;
namespace SydaTia.Game
{
	/// <summary>
	/// Level-fail view inside the game panel. `Open` shows the mask, slides the view up, plays the
	/// fail sound and shows the level number. The restart button sometimes shows an interstitial
	/// ad, then hides the view and the game panel, sends the back-to-merge event and rebuilds the
	/// level.
	/// </summary>
	public class RestartRoot : MonoBehaviour
	{
		[SerializeField] private Text m_TxtCash;
		[SerializeField] private Button m_BtnRestart;
		[SerializeField] private Text m_TxtLevel;

		private GamePanel m_Panel;

		#region MonoBehaviour function
		public void Init(GamePanel panel)
		{
			m_Panel = panel;

			m_BtnRestart.onClick.AddListener(OnClickRestart);
		}

		public void Open()
		{
			m_Panel.OpenMask();
			Show(true);

			TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_LEVELFAIL);

			// The level ID is shown plus one, so ID 0 appears as level 1.
			m_TxtLevel.text = string.Format("第 {0} 关", TMonoSingleton<LevelControl>.S.m_CurrentLevelID + 1);
		}
		#endregion

		#region private function
		private void OnClickRestart()
		{
			// About 30 out of 100 restarts show an interstitial ad.
			if (RandomHelper.Range(0, 100) < 30)
			{
				TMonoSingleton<GameplayMgr>.S.ShowInter("Inter_Restart");
			}

			m_Panel.CloseMask();
			m_Panel.HideSelfWithAnim();
			Show(false);
			TSingleton<EventSystem>.S.Send<EventID>(EventID.OnBackToMerge);

			// The level is cleaned before it is initialised again.
			TMonoSingleton<LevelControl>.S.CleanLevel();
			TMonoSingleton<LevelControl>.S.InitLevel();
		}

		private void Show(bool show)
		{
			this.gameObject.SetActive(show);

			if (show)
			{
				// Starts 2000 units below and rises to 0 over 0.3 seconds.
				transform.localPosition = new Vector3(0, -2000);
				transform.DOKill();
				transform.DOLocalMoveY(0, 0.3f);
			}
			else
			{
				// Resets the position so the next `Show(true)` starts from a known state.
				transform.localPosition = Vector3.zero;
			}
		}
		#endregion
	}
}

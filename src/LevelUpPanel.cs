using DG.Tweening;
using Qarth;
using UnityEngine;
using UnityEngine.UI;
namespace SydaTia.Game
{
	/// <summary>
	/// Level-up reward panel. On open it reads the current player level's table row, builds one
	/// reward item for each non-empty reward, and reveals the Get button after a delay. Get grants
	/// the coins and diamonds once. Double grants twice the amounts after a successful rewarded
	/// video. Coin and diamond effects fly from the Double button to the coin top panel, which is
	/// opened as a dependent panel and closed once hiding completes.
	/// </summary>
	public class LevelUpPanel : AbstractAnimPanel
	{
		[SerializeField] private Text m_TxtLevel;
		[SerializeField] private Button m_BtnGet;
		[SerializeField] private Button m_BtnDouble;
		[SerializeField] private Transform m_RewardRoot;
		[SerializeField] private LevelRewardItem[] m_RewardItem;

		private int m_TableNum;
		private long m_CoinNum;
		private int m_DiamondNum;

		#region override function
		protected override void OnUIInit()
		{
			base.OnUIInit();

			m_BtnGet.onClick.AddListener(OnClickGet);
			m_BtnDouble.onClick.AddListener(OnClickDouble);
		}

		protected override void OnOpen()
		{
			base.OnOpen();

			OpenDependPanel(UIID.CoinTopPanel, 1);
			UpdateReward();

			m_BtnGet.gameObject.SetActive(false);
			// Clicking either button disables both, so buttons left disabled by an earlier grant
			// are re-enabled each time the panel opens.
			EnableButton(true);

			// Get stays hidden at first, leaving Double as the only visible choice until
			// `DELAY_BUTTON_SHOW` passes.
			this.CallWithDelay(() => { ShowNormalButton(); }, Define.DELAY_BUTTON_SHOW);
		}

		protected override void OnPanelShowComplete()
		{
			base.OnPanelShowComplete();
			TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_LEVELUP);
		}

		protected override void OnClose()
		{
			base.OnClose();
		}

		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
			this.CloseSelfPanel();

			CloseDependPanel(UIID.CoinTopPanel);
		}
		#endregion

		#region private function
		private void UpdateReward()
		{
			m_TxtLevel.text = DataClassHandler<GameData>.data.m_PlayerData.level.ToString();
			// Clears the items from any earlier opening before new ones are added.
			m_RewardRoot.RemoveAllChild();

			m_TableNum = TDPlayerLevelTable.GetData(DataClassHandler<GameData>.data.m_PlayerData.level).max_plane;
			m_CoinNum = Helper.String2Int64(TDPlayerLevelTable.GetData(DataClassHandler<GameData>.data.m_PlayerData.level).level_up_reward);
			m_DiamondNum = TDPlayerLevelTable.GetData(DataClassHandler<GameData>.data.m_PlayerData.level).reward_diamond;

			// `m_RewardItem` prefabs: index 0 is the table slot, 1 is coins and 2 is diamonds. The
			// table item shows "+ 1" only while `max_plane` is below the full slot count.
			if (m_TableNum < Define.INIT_MERGE_POS_ALL_COUNT)
			{
				var tableItem = Instantiate<LevelRewardItem>(m_RewardItem[0]);
				tableItem.SetReward(1, 1);
				tableItem.transform.SetParent(m_RewardRoot);
				tableItem.transform.ResetTrans();
			}
			if (m_CoinNum > 0)
			{
				var coinItem = Instantiate<LevelRewardItem>(m_RewardItem[1]);
				coinItem.SetReward(1, m_CoinNum);
				coinItem.transform.SetParent(m_RewardRoot);
				coinItem.transform.ResetTrans();
			}
			if (m_DiamondNum > 0)
			{
				var diamondItem = Instantiate<LevelRewardItem>(m_RewardItem[2]);
				diamondItem.SetReward(1, m_DiamondNum);
				diamondItem.transform.SetParent(m_RewardRoot);
				diamondItem.transform.ResetTrans();
			}
		}

		private void EnableButton(bool enable)
		{
			m_BtnDouble.interactable = enable;
			m_BtnGet.interactable = enable;
		}

		private void OnClickGet()
		{
			// Disables both buttons first so a second tap cannot grant the reward again.
			EnableButton(false);
			TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_EFFECT_CLICK);

			DataClassHandler<GameData>.data.m_PlayerData.AddCoin(m_CoinNum);
			DataClassHandler<GameData>.data.m_PlayerData.AddDiamond(m_DiamondNum);

 			// With no coin top panel, or nothing granted, the panel hides at once without any
 			// effect.
 			if (TMonoSingleton<UIMgr>.S.GetCoinTopPanel() && (m_CoinNum > 0 || m_DiamondNum > 0))
 			{
				// Diamonds only: the diamond effect's callback closes the coin top panel and hides
				// this panel.
				if (m_CoinNum <= 0 && m_DiamondNum > 0)
				{
					TMonoSingleton<UIMgr>.S.GetCoinTopPanel().PlayDiamondEff(m_BtnDouble.transform.position, 10, () =>
					{
						TMonoSingleton<UIMgr>.S.GetCoinTopPanel().CloseSelfPanel();
						HideSelfWithAnim();
					});
				}

				if (m_DiamondNum <= 0 && m_CoinNum > 0)
				{
					if (TMonoSingleton<UIMgr>.S.GetCoinTopPanel())
					{
						TMonoSingleton<UIMgr>.S.GetCoinTopPanel().PlayCoinEff(m_BtnDouble.transform.position, 10, () =>
						{
							CloseSelfPanel();
							HideSelfWithAnim();
						});
					}
				}

				// Both rewards: the coin effect has no callback, and the diamond effect's callback
				// does the hiding.
				if (m_DiamondNum > 0 && m_CoinNum > 0)
				{
					TMonoSingleton<UIMgr>.S.GetCoinTopPanel().PlayCoinEff(m_BtnDouble.transform.position, 10);
					TMonoSingleton<UIMgr>.S.GetCoinTopPanel().PlayDiamondEff(m_BtnDouble.transform.position, 10, () =>
					{
						CloseSelfPanel();
						HideSelfWithAnim();
					});
				}
 			}
			else
			{
				HideSelfWithAnim();
			}
		}

		private void OnClickDouble()
		{
			TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_EFFECT_CLICK);
			TMonoSingleton<GameplayMgr>.S.ShowRewardVideo("GetLevelUpRewards", (isShowSuccess, isRewardSuccess, isClickAd, rewardID) =>
			{
				// If the video fails or gives no reward, nothing is granted and both buttons stay
				// enabled.
				if (isShowSuccess && isRewardSuccess)
				{
					EnableButton(false);

					DataClassHandler<GameData>.data.m_PlayerData.AddCoin(m_CoinNum * 2);
					DataClassHandler<GameData>.data.m_PlayerData.AddDiamond(m_DiamondNum * 2);

					// Each non-zero reward plays its own effect, and each effect's callback closes
					// the top panel and hides this panel.
					if (TMonoSingleton<UIMgr>.S.GetCoinTopPanel() && (m_CoinNum != 0 || m_DiamondNum != 0))
					{
						if (m_CoinNum != 0)
						{
							TMonoSingleton<UIMgr>.S.GetCoinTopPanel().PlayCoinEff(m_BtnDouble.transform.position, 10, () =>
							{
								TMonoSingleton<UIMgr>.S.GetCoinTopPanel().CloseSelfPanel();
								HideSelfWithAnim();
							});
						}

						if (m_DiamondNum != 0)
						{
							TMonoSingleton<UIMgr>.S.GetCoinTopPanel().PlayDiamondEff(m_BtnDouble.transform.position, 10, () =>
							{
								TMonoSingleton<UIMgr>.S.GetCoinTopPanel().CloseSelfPanel();
								HideSelfWithAnim();
							});
						}
					}
					else
					{
						HideSelfWithAnim();
					}
				}
			});
		}

		private void ShowNormalButton()
		{
			m_BtnGet.gameObject.SetActive(true);
			// Starts fully transparent and fades in over 0.3 seconds.
			m_BtnGet.GetComponent<Image>().color = new Color(1, 1, 1, 0);
			m_BtnGet.GetComponent<Image>().DOFade(1, 0.3f);
		}
		#endregion
	}
}

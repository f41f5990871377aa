/*
 * Shows a buy button for a merge cube and keeps it in step with the player's coins and highest
 * merged level. `Init` reads the highest level, subscribes to the max-level and coin-add events,
 * and rolls the first offer through `UpdateUI`. Each successful purchase and each max-level change
 * re-rolls the cube level and price. Coin changes only recolour the button. `OnDestroy` removes
 * both event subscriptions.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class BuyButton : MonoBehaviour
	{
		[SerializeField] private Image m_ImgIcon;
		[SerializeField] private Text m_TxtPrice;
		[SerializeField] private Button m_Btn;

		private MergePanel m_Panel;

		/// <summary>
		/// Price of the current offer, compared against the player's coins both for the button
		/// colour and when buying.
		/// </summary>
		private BigInteger price = 0;
		private int curLevel = 1;
		private TDCubePrice m_Conf;
		private int maxLevel;
		#region public function
		public void Init(MergePanel panel)
		{
			TSingleton<EventSystem>.S.Register(EventID.OnMergeMaxLevelRefresh, OnMergeMaxLevelRefresh);
			TSingleton<EventSystem>.S.Register(EventID.OnCoinAdd, OnCheckCanBuy);

			// `maxLevel` must be set before `UpdateUI` runs, because it bounds the random cube
			// level.
			maxLevel = DataClassHandler<GameData>.data.m_MergeData.maxLevelInHistory;

			m_Panel = panel;
			m_Btn.onClick.AddListener(OnClickBuy);
			UpdateUI();
		}

		private void OnDestroy()
		{
			TSingleton<EventSystem>.S.UnRegister(EventID.OnMergeMaxLevelRefresh, OnMergeMaxLevelRefresh);
			TSingleton<EventSystem>.S.UnRegister(EventID.OnCoinAdd, OnCheckCanBuy);
		}
		#endregion

		#region private function
		private void UpdateUI()
		{
			// With a highest level of 4 or less the offer is always level 1. For example,
			// `maxLevel` 8 gives `Range(1, 5)`, which keeps offers a few levels below the best
			// cube.
			curLevel =  maxLevel >4 ? RandomHelper.Range(1, maxLevel - 3) : 1;
			m_Conf = TDCubePriceTable.GetData(curLevel);
			m_ImgIcon.sprite = TSingleton<SpriteControl>.S.GetPlayerSprite(m_Conf.plane_level);

			// Base price, raised by 17% per earlier purchase of this plane level, then reduced by
			// the discount rate; the long cast truncates. Example: price "1000", 3 buys and
			// discount 0.1 give 1000 × 1.51 × 0.9, about 1359.
			price = new BigInteger((long)(Helper.String2Int64(m_Conf.plane_price) * (DataClassHandler<GameData>.data.m_MergeData.GetBuyTimes(m_Conf.plane_level) * 0.17f + 1)*(1-DataClassHandler<GameData>.data.m_PlayerData.GetCurDiscountRate())));
			m_Btn.GetComponent <Image>().sprite = TSingleton<SpriteControl>.S.GetButtonSpriteYellow(DataClassHandler<GameData>.data.m_PlayerData.Coin >= price);
			m_TxtPrice.text = BigIntToShortHelper.BigToShortString(price, BigIntToShortHelper.ShortType.ShortLine);
		}

		private void OnClickBuy()
		{
			// Checks for a free slot before any coins are spent, so a full board costs nothing.
			if (DataClassHandler<GameData>.data.m_MergeData.GetFirstEmptyPos() == -1)
			{
				TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_EFFECT_CLICK);
				TSingleton<FloatMessage>.S.ShowMsg("没有空位，请先合成或回收！");
				return;
			}
			if (DataClassHandler<GameData>.data.m_PlayerData.Coin >= price)
			{
				DataClassHandler<GameData>.data.m_PlayerData.AddCoin(-price);
				TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_BUY);
				// The offer is re-rolled only when the panel reports that the cube was placed.
				if (m_Panel.OnClickBuyCube(curLevel))
				{
					UpdateUI();
				}
			}else
			{
				TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_EFFECT_CLICK);
			}
		}

		/// <summary>
		/// Updates only the button sprite, so the price and level stay the same when coins arrive.
		/// </summary>
		private void OnCheckCanBuy(int key, object[] param)
		{
			m_Btn.GetComponent<Image>().sprite = TSingleton<SpriteControl>.S.GetButtonSpriteYellow(DataClassHandler<GameData>.data.m_PlayerData.Coin >= price);
		}

		private void OnMergeMaxLevelRefresh(int key, params object[] args)
		{
			maxLevel = DataClassHandler<GameData>.data.m_MergeData.maxLevelInHistory;

			UpdateUI();
		}

		#endregion
	}
}

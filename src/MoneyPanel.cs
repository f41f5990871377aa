/*
 * Shows the player's coins, diamonds and income per second, and redraws all three when any of the
 * three money events fires.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Merge screen money bar: coins, diamonds and income per second, refreshed as they change.
    /// </summary>
    public class MoneyPanel : AbstractAnimPanel
    {
        [SerializeField] private Text m_TxtCoin;
        [SerializeField] private Text m_TxtDiamond;
        [SerializeField] private Text m_TxtIncome;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            RegisterEvent(EventID.OnCoinAdd, OnMoneyChange);
            RegisterEvent(EventID.OnDiamondAdd, OnMoneyChange);
            RegisterEvent(EventID.OnIncomeAdd, OnMoneyChange);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            RefreshUI();
        }

        /// <summary>
        /// The event key and the parameters are ignored; each event rereads every value.
        /// </summary>
        private void OnMoneyChange(int key, params object[] param)
        {
            RefreshUI();
        }

        private void RefreshUI()
        {
            PlayerData player = GameData.data.m_PlayerData;
            // Coins and income are shortened through BigIntToShortHelper, while diamonds are
            // written out in full; the income text ends in "/s".
            m_TxtCoin.text = BigIntToShortHelper.BigToShortString(player.Coin);
            m_TxtDiamond.text = player.diamond.ToString();
            m_TxtIncome.text = BigIntToShortHelper.BigToShortString(GameData.data.m_MergeData.GetInComePerSec()) + "/s";
        }
    }
}

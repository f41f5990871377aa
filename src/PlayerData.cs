/*
 * Player progress and currencies. Coins are held as a private BigInteger and mirrored in the
 * public coinStr string, which OnDataLoadFinish parses back after a load. OnDataLoadFinish also
 * caches the current level's config, which AddExp and GetExpValue read, so it must run before
 * them. Currency and exp changes send EventSystem events for listeners.
 */
using UnityEngine;
using Qarth;
namespace SydaTia.Game
{
    public class PlayerData : DataDirtyHandler
    {
        public int level;
        public int exp;
        BigInteger coin;
        public string coinStr;
        public int diamond;

        public int bounsLvl;
        public int discountLvl;

        public string boostEndTime;

        TDPlayerLevel m_LevelConf;

        public BigInteger Coin
        {
            get { return coin; }
        }

        public void InitWithEmptyData()
        {
            level = 1;
            exp = 0;
            coinStr = "2000";
            // New players start with 2000 coins, and the BigInteger is parsed from the same string
            // so both stay equal.
            coin = new BigInteger(coinStr);
            diamond = 0;
            boostEndTime = "";
            
        }

        public void OnDataLoadFinish()
        {
            coin = new BigInteger(coinStr);
            // Caches the config row for the current level. AddExp replaces this cache each time
            // the player levels up.
            m_LevelConf = TDPlayerLevelTable.GetData(level);
        }

        /// <summary>
        /// num正数收入，负数扣款
        /// </summary>
        /// <param name="num"></param>
        public bool AddCoin(BigInteger num)
        {
            // A spend larger than the balance is refused with a message and changes nothing.
            // Example: with 100 coins, -150 returns false, while -100 leaves 0.
            if (num < 0 && coin < -num)
            {
                TSingleton<FloatMessage>.S.ShowMsg("金币不足！");
                return false;
            }
            coin += num;
            // Keeps the persisted string in step with the BigInteger after every successful
            // change.
            coinStr = coin.ToString();
            SetDataDirty();
            TSingleton<EventSystem>.S.Send(EventID.OnCoinAdd);
            return true;
        }

        /// <summary>
        /// num正数收入，负数扣款
        /// </summary>
        /// <param name="num"></param>
        public bool AddDiamond(int num)
        {
            // Uses the same refusal rule as AddCoin, applied to the int diamond count.
            if (num < 0 && diamond < -num)
            {
                TSingleton<FloatMessage>.S.ShowMsg("钻石不足！");
                return false;
            }
            diamond += num;
            SetDataDirty();
            TSingleton<EventSystem>.S.Send(EventID.OnDiamondAdd);
            return true;
        }
        
        public void AddExp(int exp)
        {
            // Exp stops counting once level reaches the table's last level.
            if (level >= TDPlayerLevelTable.count)
            {
                return;
            }
            this.exp += exp;
            // The check is strictly greater, and any excess is dropped. Example: with level_up_exp
            // 100, going 90 + 20 = 110 levels up to exp 0, while 90 + 10 = 100 does not level up.
            if (this.exp > m_LevelConf.level_up_exp)
            {
                this.exp = 0;
                level ++;
                m_LevelConf = TDPlayerLevelTable.GetData(level);
                TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.LevelUpPanel, null);
                TSingleton<EventSystem>.S.Send(EventID.OnLevelAdd);
                
            }
            
            TSingleton<EventSystem>.S.Send(EventID.OnExpAdd);
        }

        public void AddBoostTime(int time)
        {
            // With no boost stored, the time is added to the current timestamp; otherwise it
            // extends the stored end time.
            if (string.IsNullOrEmpty(boostEndTime))
            {
                boostEndTime = GameExtensions.GetTimeStampAfterSec(GameExtensions.GetTimeStamp(), time);
            }
            else
            {
                boostEndTime = GameExtensions.GetTimeStampAfterSec(boostEndTime, time);
            }
            TSingleton<EventSystem>.S.Send(EventID.OnBoostChange,2);
            SetDataDirty();
        }

        public float GetExpValue()
        {
            // Progress toward the next level as a fraction of the cached level's requirement.
            return (float)exp / m_LevelConf.level_up_exp;
        }

        public float GetCurIncomeRate()
        {
            // The type-1 shop rate for bounsLvl plus 1 gives a multiplier. Example: a rate of 0.2
            // gives 1.2.
            return TDShopItemTable.GetRateByTypeLv(1, bounsLvl) + 1;
        }

        public float GetCurDiscountRate()
        {
            // The type-2 shop rate for discountLvl is returned as-is, without the +1 offset used
            // for income.
            return TDShopItemTable.GetRateByTypeLv(2, discountLvl);
        }
    }
}

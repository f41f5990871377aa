/*
 * Models a grid of merge slots. Each slot has a level (0 means empty) and a lock flag (0 open, 1
 * locked), and the list index serves as the slot id. Separate state tracks purchases per cube
 * level, the highest level ever reached and the selected player level. Most changes mark the data
 * dirty and send an EventSystem event, so listeners can react.
 */
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    public class MergeData : DataDirtyHandler
    {
        public List<MergeItemData> lstMergeItemData;
        /// <summary>
        /// Purchase counts by level, with index level-1; it starts with 10 zeroed entries and grows
        /// by one on demand.
        /// </summary>
        public List<int> lstBuyTimes;
        public int maxLevelInHistory = 1;
        public int CurPlayerLevel = 1;

        /// <summary>
        /// Each list is built only when it is null, so data already loaded from a save is kept. New
        /// grids open the first INIT_MERGE_POS_INIT_COUNT slots and lock the rest.
        /// </summary>
        public void InitData()
        {
            if (lstBuyTimes == null)
            {
                lstBuyTimes = new List<int>();
                for (int i = 0; i < 10; i++)
                {
                    lstBuyTimes.Add(0);
                }
            }

            if (lstMergeItemData == null)
            {
                lstMergeItemData = new List<MergeItemData>();
                for (int i = 0; i < Define.INIT_MERGE_POS_ALL_COUNT; i++)
                {
                    MergeItemData data = new MergeItemData();
                    data.id = i;
                    data.isLock = i < Define.INIT_MERGE_POS_INIT_COUNT ? 0 : 1;
                    data.level = 0;
                    // The first two slots start holding a level-1 cube, while every other slot
                    // starts empty.
                    if (i < 2)
                    {
                        data.level = 1;
                    }
                    Log.i(data.isLock);
                    lstMergeItemData.Add(data);
                    SetDataDirty();
                }
            }
        }

        public void SetMergeData(List<MergeItemData> lst)
        {
            // Ignores null and the list it already holds, so dirtiness is only raised when a
            // different list replaces the current one.
            if (lst != null && lst != lstMergeItemData)
            {
                lstMergeItemData = lst;
                SetDataDirty();
            }
        }

        /// <summary>
        /// Only Get Pos Number,Return List
        /// </summary>
        /// <returns></returns>
        public List<MergeItemData> GetMergeData()
        {
            return lstMergeItemData;
        }

        public int GetCurPlayer()
        {
            return CurPlayerLevel;
        }

        public void SetCurPlayer(int level)
        {
            CurPlayerLevel = level;
            SetDataDirty();
            TSingleton<EventSystem>.S.Send(EventID.OnSelectPlayer);
        }

        public int GetMaxLevel()
        {
            return maxLevelInHistory;
        }

        public bool CheckNewMaxLevel()
        {
            // Finds the highest slot level, starting from 0. Example: the history max is 3 and the
            // slots hold 2 and 4, so the max becomes 4, OnMergeMaxLevelRefresh is sent, the player
            // is switched to level 4, and true is returned. If the list is null or nothing exceeds
            // the history, the method returns false.
            int maxLvlCheck = 0;
            if (lstMergeItemData != null)
            {
                for (int i = 0; i < lstMergeItemData.Count; i++)
                {
                    if (lstMergeItemData[i].level > maxLvlCheck)
                    {
                        maxLvlCheck = lstMergeItemData[i].level;
                    }
                }

                if (maxLvlCheck > maxLevelInHistory)
                {
                    maxLevelInHistory = maxLvlCheck;
                    SetDataDirty();
                    TSingleton<EventSystem>.S.Send(EventID.OnMergeMaxLevelRefresh);
                    SetCurPlayer(maxLvlCheck);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 获取第一个可用位置 -1表示没有可用的
        /// </summary>
        public int GetFirstEmptyPos()
        {
            // A slot counts as empty only when it is both unlocked and at level 0. Locked slots
            // are never returned.
            if (lstMergeItemData != null)
            {
                for (int i = 0; i < lstMergeItemData.Count; i++)
                {
                    if (lstMergeItemData[i].isLock == 0 && lstMergeItemData[i].level == 0)
                    {
                        return i;
                    }
                }
            }

            return -1;

        }

        /// <summary>
        /// 开启下一个等级位置
        /// </summary>
        public void UnlockNextPos()
        {
            if (lstMergeItemData == null)
            {
                return;
            }
            // Opens only the lowest-index locked slot, then stops. If nothing is locked, no event
            // is sent.
            for (int i = 0; i < lstMergeItemData.Count; i++)
            {
                if (lstMergeItemData[i].isLock == 1)
                {
                    lstMergeItemData[i].isLock = 0;
                    SetDataDirty();
                    TSingleton<EventSystem>.S.Send(EventID.OnMergeTableUnlock);
                    return;
                }
            }
        }

        /// <summary>
        /// Uses the same search as UnlockNextPos without changing anything, so it reports which
        /// slot that call would open next, or -1 when none remain.
        /// </summary>
        public int GetNextWillUnlockPosID()
        {
            if (lstMergeItemData == null)
            {
                return -1;
            }
            for (int i = 0; i < lstMergeItemData.Count; i++)
            {
                if (lstMergeItemData[i].isLock == 1)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// 找到相同等级列表
        /// </summary>
        public List<int> GetSameLevelList(int selfId,int level)
        {
            // Matches level regardless of lock state and leaves out selfId. A null grid returns
            // null, while a grid with no match returns an empty list.
            List<int> lst = new List<int>();
            if (lstMergeItemData == null)
            {
                return null;
            }
            for (int i = 0; i < lstMergeItemData.Count; i++)
            {
                if (lstMergeItemData[i].level == level && i != selfId)
                {
                    lst.Add(i);
                }
            }

            return lst;
        }

        /// <summary>
        /// 累计购买次数
        /// </summary>
        public int GetBuyTimes(int level)
        {
            // Level is 1-based, and the list grows by at most one entry per call, so level may
            // exceed Count by at most one. Example: with Count 10, level 11 appends a 0 and
            // returns index 10.
            if (lstBuyTimes.Count < level)
            {
                lstBuyTimes.Add(0);
                SetDataDirty();
            }
            return lstBuyTimes[level - 1];
        }

        public void AddBuyTimes(int level,int num)
        {
            // Uses the same one-entry growth as GetBuyTimes before adding num at index level-1.
            if (lstBuyTimes.Count < level)
            {
                lstBuyTimes.Add(0);
            }

            lstBuyTimes[level - 1] += num;
            SetDataDirty();
        }

        /// <summary>
        /// 购买一个方块
        /// </summary>
        public bool BuyCube(int level,int num = 1)
        {
            // Only broadcasts the purchase with level and count; this object's state is not
            // touched, and the result is always true.
            TSingleton<EventSystem>.S.Send(EventID.OnBuyCubeSuccess, level, num);
            return true;
        }

        public BigInteger GetInComePerSec()
        {
            // Adds the configured per-second income of every unlocked, non-empty slot whose
            // configured value is positive. A BigInteger total is used so large values do not
            // overflow.
            BigInteger income = new BigInteger(0);
            for (int i = 0; i < lstMergeItemData.Count; i++)
            {
                if (lstMergeItemData[i].isLock == 0 && lstMergeItemData[i].level > 0 &&
                    lstMergeItemData[i].Conf().GetInComePerSce() > 0)
                {
                    income += lstMergeItemData[i].Conf().GetInComePerSce();
                }
            }

            return income;
        }

        public int GetUnlockTableCount()
        {
            int count = 0;
            // Counts open slots whether or not they hold a cube.
            for (int i = 0; i < lstMergeItemData.Count; i++)
            {
                if (lstMergeItemData[i].isLock == 0)
                {
                    count++;
                }
            }

            return count;
        }
    }
}

/*
 * Loads the ShopItem table into a dictionary keyed by equip_id and a list in file order. It also
 * splits rows into two lists: equip_type 1 rows go to lstBonus and all other types to lstDiscount.
 * GetRateByTypeLv finds a numeric value by type and level, and GetSortList orders both lists
 * around the player's stored bounsLvl and discountLvl. Parse clears all four collections first, so
 * a reload leaves no stale rows.
 */
using System;
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    public static class TDShopItemTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "ShopItem");
        private static Dictionary<int, TDShopItem> m_DataCache = new Dictionary<int, TDShopItem>();
        private static List<TDShopItem> m_DataList = new List<TDShopItem>();

        /// <summary>
        /// 完成一行数据的添加
        /// </summary>
        static void CompleteRowAdd(TDShopItem tdData)
        {
            // Rows keep their file order within each list, so the player's level values index
            // straight into them in GetSortList.
            if (tdData.equip_type == 1)
            {
                lstBonus.Add(tdData);
                return;
            }
            lstDiscount.Add(tdData);
        }

        public static TDTableMetaData metaData
        {
            get
            {
                return m_MetaData;
            }
        }

        public static void Parse(byte[] fileData)
        {
            m_DataCache.Clear();
            m_DataList.Clear();
            lstBonus.Clear();
            lstDiscount.Clear();

            DataStreamReader dataR = new DataStreamReader(fileData);
            int rowCount = dataR.GetRowCount();
            int[] indexList = dataR.GetFieldIndex(TDShopItem.GetFieldHeadIndex());
            for (int rowIdx = 0; rowIdx < rowCount; rowIdx++)
            {
                TDShopItem tData = new TDShopItem();
                tData.ReadRow(dataR, indexList);
                OnAddRow(tData);
                tData.Reset();
                CompleteRowAdd(tData);
            }
            Log.i(string.Format("Parse Success {0}", "TDShopItem"));
        }

        static void OnAddRow(TDShopItem memberInstance)
        {
            int pkey = memberInstance.equip_id;
            if(m_DataCache.ContainsKey(pkey))
            {
                Log.e(string.Format("Invaild,  TDShopItemTable Id already exists {0}", pkey));
                return;
            }
            m_DataCache.Add(memberInstance.equip_id,  memberInstance);
            m_DataList.Add(memberInstance);
        }

        public static void Reload(byte[] fileData)
        {
            Parse(fileData);
        }

        public static int count
        {
            get
            {
                return m_DataCache.Count;
            }
        }

        public static List<TDShopItem> dataList
        {
            get
            {
                return m_DataList;
            }
        }

        public static TDShopItem GetData(int key)
        {
            if(m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            else
            {
                Log.w(string.Format("Can't find key {0} in {1}", key, "TDShopItem"));
                return null;
            }
        }

        static List<TDShopItem> lstBonus = new List<TDShopItem>();
        static List<TDShopItem> lstDiscount = new List<TDShopItem>();

        public static float GetRateByTypeLv(int type, int level)
        {
            // Probes keys 1 through count in order and returns the first row matching both type
            // and level, with equip_value parsed as a float; with count 4 it checks ids 1 to 4,
            // and no match returns 0.
            for(int i = 0; i < count; i++)
            {
                if(GetData(i+1).equip_type == type && GetData(i+1).equip_level == level)
                {
                    return Helper.String2Float(GetData(i + 1).equip_value);
                }
            }
            return 0;
        }

        /// <summary>
        /// Orders the list as: current bonus item, current discount item, later bonus items, later
        /// discount items, then earlier bonus and earlier discount items. With four bonus rows at
        /// bonusLvl 1 and three discount rows at discountLvl 0, the result is B1, D0, B2, B3, D1,
        /// D2, B0.
        /// </summary>
        public static List<TDShopItem> GetSortList()
        {
            List<TDShopItem> lst = new List<TDShopItem>();
            int bonusLvl = DataClassHandler<GameData>.data.m_PlayerData.bounsLvl;
            // A level at or past the list's end adds no current item; that list's rows then all
            // come from the earlier-items loop.
            if (bonusLvl < lstBonus.Count)
                lst.Add(lstBonus[bonusLvl]);
            int discountLvl = DataClassHandler<GameData>.data.m_PlayerData.discountLvl;
            if (discountLvl < lstDiscount.Count)
                lst.Add(lstDiscount[discountLvl]);

            for (int i = bonusLvl+1; i < lstBonus.Count; i++)
            {
                lst.Add(lstBonus[i]);
            }
            for (int i = discountLvl+1; i < lstDiscount.Count; i++)
            {
                lst.Add(lstDiscount[i]);
            }

            for (int i = 0; i < Math.Min(bonusLvl, lstBonus.Count); i++)
            {
                lst.Add(lstBonus[i]);
            }
            for (int i = 0; i < Math.Min(discountLvl, lstDiscount.Count); i++)
            {
                lst.Add(lstDiscount[i]);
            }
            return lst;
        }
    }
}

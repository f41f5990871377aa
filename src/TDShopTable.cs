/*
 * Loads the Shop table into memory, keyed by the string id column. Parse is registered with
 * m_MetaData under the name Shop; it clears the cache and list, then reads each row into a TDShop
 * and adds it. dataList gives the rows in file order, GetData fetches one by id, and Reload
 * re-runs Parse.
 */
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    public static class TDShopTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "Shop");
        /// <summary>
        /// Uses the default string comparer, so ids must match exactly, including case.
        /// </summary>
        private static Dictionary<string, TDShop> m_DataCache = new Dictionary<string, TDShop>();
        private static List<TDShop> m_DataList = new List<TDShop>();

        /// <summary>
        /// 完成一行数据的添加
        /// </summary>
        static void CompleteRowAdd(TDShop tdData)
        {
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

            DataStreamReader dataR = new DataStreamReader(fileData);
            int rowCount = dataR.GetRowCount();
            int[] indexList = dataR.GetFieldIndex(TDShop.GetFieldHeadIndex());
            for (int rowIdx = 0; rowIdx < rowCount; rowIdx++)
            {
                TDShop tData = new TDShop();
                tData.ReadRow(dataR, indexList);
                OnAddRow(tData);
                tData.Reset();
                CompleteRowAdd(tData);
            }
            Log.i(string.Format("Parse Success {0}", "TDShop"));
        }

        static void OnAddRow(TDShop memberInstance)
        {
            string pkey = memberInstance.id;
            // When two rows share an id, the first is kept; later ones are logged and left out of
            // both collections.
            if(m_DataCache.ContainsKey(pkey))
            {
                Log.e(string.Format("Invaild,  TDShopTable Id already exists {0}", pkey));
                return;
            }
            m_DataCache.Add(memberInstance.id,  memberInstance);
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

        public static List<TDShop> dataList
        {
            get
            {
                // This is the live list, cleared and refilled in place by the next Parse.
                return m_DataList;
            }
        }

        public static TDShop GetData(string key)
        {
            if(m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            else
            {
                Log.w(string.Format("Can't find key {0} in {1}", key, "TDShop"));
                // Unknown ids log a warning and return null.
                return null;
            }
        }
    }
}

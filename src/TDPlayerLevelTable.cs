/*
 * Holds the parsed PlayerLevel table in memory, keyed by user_level. Parse is registered through
 * m_MetaData under the name PlayerLevel; it clears both caches and rebuilds them from the byte
 * data row by row. GetData looks rows up by key, dataList gives them in file order, and Reload
 * just runs Parse again.
 */
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    public static class TDPlayerLevelTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "PlayerLevel");
        /// <summary>
        /// m_DataCache and m_DataList are filled together, so count matches the list length.
        /// </summary>
        private static Dictionary<int, TDPlayerLevel> m_DataCache = new Dictionary<int, TDPlayerLevel>();
        private static List<TDPlayerLevel> m_DataList = new List<TDPlayerLevel>();

        /// <summary>
        /// 完成一行数据的添加
        /// </summary>
        static void CompleteRowAdd(TDPlayerLevel tdData)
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
            // Maps the file's column headers to the field numbers that TDPlayerLevel.ReadRow
            // switches on; every row reuses this one array.
            int[] indexList = dataR.GetFieldIndex(TDPlayerLevel.GetFieldHeadIndex());
            for (int rowIdx = 0; rowIdx < rowCount; rowIdx++)
            {
                TDPlayerLevel tData = new TDPlayerLevel();
                tData.ReadRow(dataR, indexList);
                OnAddRow(tData);
                tData.Reset();
                CompleteRowAdd(tData);
            }
            Log.i(string.Format("Parse Success {0}", "TDPlayerLevel"));
        }

        static void OnAddRow(TDPlayerLevel memberInstance)
        {
            int pkey = memberInstance.user_level;
            // A repeated user_level is logged and skipped, so the first row with that key wins.
            if(m_DataCache.ContainsKey(pkey))
            {
                Log.e(string.Format("Invaild,  TDPlayerLevelTable Id already exists {0}", pkey));
                return;
            }
            m_DataCache.Add(memberInstance.user_level,  memberInstance);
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

        public static List<TDPlayerLevel> dataList
        {
            get
            {
                // Returns the stored list itself, which the next Parse clears and refills.
                return m_DataList;
            }
        }

        public static TDPlayerLevel GetData(int key)
        {
            if(m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            else
            {
                // A missing key logs a warning and yields null, so callers must check the result.
                Log.w(string.Format("Can't find key {0} in {1}", key, "TDPlayerLevel"));
                return null;
            }
        }
    }
}

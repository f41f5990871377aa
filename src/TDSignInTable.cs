/*
 * Keeps the parsed SignIn table as a dictionary keyed by id plus a list in file order. Parse is
 * registered through m_MetaData as SignIn; it clears both, reads each row with TDSignIn.ReadRow
 * and adds it through OnAddRow. GetData, count and dataList then serve lookups until the next
 * Parse or Reload.
 */
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    public static class TDSignInTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "SignIn");
        private static Dictionary<int, TDSignIn> m_DataCache = new Dictionary<int, TDSignIn>();
        private static List<TDSignIn> m_DataList = new List<TDSignIn>();

        /// <summary>
        /// 完成一行数据的添加
        /// </summary>
        static void CompleteRowAdd(TDSignIn tdData)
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
            // Turns the header names from TDSignIn.GetFieldHeadIndex into the per-column index
            // array that every ReadRow call uses.
            int[] indexList = dataR.GetFieldIndex(TDSignIn.GetFieldHeadIndex());
            for (int rowIdx = 0; rowIdx < rowCount; rowIdx++)
            {
                TDSignIn tData = new TDSignIn();
                tData.ReadRow(dataR, indexList);
                OnAddRow(tData);
                tData.Reset();
                CompleteRowAdd(tData);
            }
            Log.i(string.Format("Parse Success {0}", "TDSignIn"));
        }

        static void OnAddRow(TDSignIn memberInstance)
        {
            int pkey = memberInstance.id;
            // Rows without an Id column get id 0, so a second such row counts as a duplicate: it
            // is logged and dropped, and the first is kept.
            if(m_DataCache.ContainsKey(pkey))
            {
                Log.e(string.Format("Invaild,  TDSignInTable Id already exists {0}", pkey));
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

        public static List<TDSignIn> dataList
        {
            get
            {
                // Returns the stored list, not a copy; it is cleared and refilled on reparse.
                return m_DataList;
            }
        }

        public static TDSignIn GetData(int key)
        {
            if(m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            else
            {
                // A missing id returns null after a warning.
                Log.w(string.Format("Can't find key {0} in {1}", key, "TDSignIn"));
                return null;
            }
        }
    }
}

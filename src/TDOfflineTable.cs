/*
 * Loads and serves the Offline table. Parse reads each row into a TDOffline, and OnAddRow files it
 * by min_time in a dictionary and in a list. GetData matches only an exact min_time, so a time
 * that falls between two rows returns null.
 */
using System.Collections.Generic;
using Qarth;
namespace SydaTia.Game
{
	public static class TDOfflineTable 
	{
		private static void CompleteRowAdd(TDOffline tdData)
		{
		}
		static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "Offline");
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
			DataStreamReader _data = new DataStreamReader(fileData);
			int rowCount = _data.GetRowCount();
			int[] filedIndex = _data.GetFieldIndex(TDOffline.GetFieldHeadIndex());
			for(int r = 0; r < rowCount; ++ r)
			{
				TDOffline tdData = new TDOffline();
				tdData.ReadRow(_data, filedIndex);
				OnAddRow(tdData);
				tdData.Reset();
				CompleteRowAdd(tdData);
			}
			Log.i(string.Format("Parse Success TDOffline"));
		}
		private static void OnAddRow(TDOffline memberInstance)
		{
			// Rows that share a min_time are logged as errors, and all but the first are left out
			// of both collections.
			int key = memberInstance.min_time;
			if(m_DataCache.ContainsKey(key))
			{
				Log.e(string.Format("Invaild,  TDOfflineTable Id already exists {0}", key));
				return ;
			}
			m_DataCache.Add(key, memberInstance); 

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
		static Dictionary<int, TDOffline> m_DataCache = new Dictionary<int, TDOffline>();
		static List<TDOffline> m_DataList = new List<TDOffline>();
		/// <summary>
		/// dataList hands out the live list, so a change made by one caller is seen by every later
		/// reader until the next Parse.
		/// </summary>
		public static List<TDOffline> dataList 
		{
			get
			{
				return m_DataList;
			}
		}
		public static TDOffline GetData(int key)
		{
			if(m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];			
			}
			Log.w(string.Format("Can't find key {0} in TDOffline", key));
			return null;
		}
	}
}

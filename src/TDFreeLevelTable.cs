/*
 * Loads and serves the FreeLevel table. Parse turns the file bytes into TDFreeLevel rows, and
 * OnAddRow stores each under its plane_level in a dictionary and appends it to a list. GetData,
 * count and dataList read those static collections, which every caller shares.
 */
using System.Collections.Generic;
using Qarth;
namespace SydaTia.Game
{
	public static class TDFreeLevelTable 
	{
		private static void CompleteRowAdd(TDFreeLevel tdData)
		{
		}
		static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "FreeLevel");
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
			int[] filedIndex = _data.GetFieldIndex(TDFreeLevel.GetFieldHeadIndex());
			for(int r = 0; r < rowCount; ++ r)
			{
				TDFreeLevel tdData = new TDFreeLevel();
				tdData.ReadRow(_data, filedIndex);
				OnAddRow(tdData);
				// Reset and CompleteRowAdd run after the row is stored and are empty here, so each
				// row is final once ReadRow returns.
				tdData.Reset();
				CompleteRowAdd(tdData);
			}
			Log.i(string.Format("Parse Success TDFreeLevel"));
		}
		private static void OnAddRow(TDFreeLevel memberInstance)
		{
			int key = memberInstance.plane_level;
			if(m_DataCache.ContainsKey(key))
			{
				Log.e(string.Format("Invaild,  TDFreeLevelTable Id already exists {0}", key));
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
		static Dictionary<int, TDFreeLevel> m_DataCache = new Dictionary<int, TDFreeLevel>();
		static List<TDFreeLevel> m_DataList = new List<TDFreeLevel>();
		public static List<TDFreeLevel> dataList 
		{
			get
			{
				return m_DataList;
			}
		}
		public static TDFreeLevel GetData(int key)
		{
			// An unknown plane level gives a logged warning and null, not an exception.
			if(m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];			
			}
			Log.w(string.Format("Can't find key {0} in TDFreeLevel", key));
			return null;
		}
	}
}

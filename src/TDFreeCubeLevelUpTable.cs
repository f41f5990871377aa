/*
 * Loads and serves the FreeCubeLevelUp table. Parse builds a column map, reads each row into a
 * TDFreeCubeLevelUp and hands it to OnAddRow, which files it by minus_level in a dictionary and,
 * in file order, in a list. GetData looks rows up by that key, and dataList exposes the list.
 */
using System.Collections.Generic;
using Qarth;
namespace SydaTia.Game
{
	public static class TDFreeCubeLevelUpTable 
	{
		private static void CompleteRowAdd(TDFreeCubeLevelUp tdData)
		{
		}
		static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "FreeCubeLevelUp");
		public static TDTableMetaData metaData
		{
			get
			{
				return m_MetaData;
			}
		}
		public static void Parse(byte[] fileData)
		{
			// Clearing first makes Reload a full replacement of the table.
			m_DataCache.Clear();
			m_DataList.Clear();
			DataStreamReader _data = new DataStreamReader(fileData);
			int rowCount = _data.GetRowCount();
			int[] filedIndex = _data.GetFieldIndex(TDFreeCubeLevelUp.GetFieldHeadIndex());
			for(int r = 0; r < rowCount; ++ r)
			{
				TDFreeCubeLevelUp tdData = new TDFreeCubeLevelUp();
				tdData.ReadRow(_data, filedIndex);
				OnAddRow(tdData);
				tdData.Reset();
				CompleteRowAdd(tdData);
			}
			Log.i(string.Format("Parse Success TDFreeCubeLevelUp"));
		}
		private static void OnAddRow(TDFreeCubeLevelUp memberInstance)
		{
			// minus_level is the only key. If two rows share a minus_level but differ in
			// added_level, only the first is kept and the second is logged and dropped.
			int key = memberInstance.minus_level;
			if(m_DataCache.ContainsKey(key))
			{
				Log.e(string.Format("Invaild,  TDFreeCubeLevelUpTable Id already exists {0}", key));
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
		static Dictionary<int, TDFreeCubeLevelUp> m_DataCache = new Dictionary<int, TDFreeCubeLevelUp>();
		static List<TDFreeCubeLevelUp> m_DataList = new List<TDFreeCubeLevelUp>();
		public static List<TDFreeCubeLevelUp> dataList 
		{
			get
			{
				return m_DataList;
			}
		}
		public static TDFreeCubeLevelUp GetData(int key)
		{
			if(m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];			
			}
			Log.w(string.Format("Can't find key {0} in TDFreeCubeLevelUp", key));
			return null;
		}
	}
}

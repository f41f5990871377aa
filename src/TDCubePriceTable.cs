/*
 * Loads and serves the CubePrice table. Parse decodes the file bytes row by row into TDCubePrice
 * objects, and OnAddRow files each one by plane_level in a dictionary and, in load order, in a
 * list. GetData, count and dataList read those shared static collections.
 */
using System.Collections.Generic;
using Qarth;
namespace SydaTia.Game
{
	public static class TDCubePriceTable 
	{
		private static void CompleteRowAdd(TDCubePrice tdData)
		{
		}
		static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "CubePrice");
		public static TDTableMetaData metaData
		{
			get
			{
				return m_MetaData;
			}
		}
		public static void Parse(byte[] fileData)
		{
			// Both collections are cleared first, so Parse and Reload replace the whole table
			// instead of merging into it. The list is cleared in place, so a list taken from
			// dataList earlier shows the new rows.
			m_DataCache.Clear();
			m_DataList.Clear();
			DataStreamReader _data = new DataStreamReader(fileData);
			int rowCount = _data.GetRowCount();
			int[] filedIndex = _data.GetFieldIndex(TDCubePrice.GetFieldHeadIndex());
			for(int r = 0; r < rowCount; ++ r)
			{
				TDCubePrice tdData = new TDCubePrice();
				tdData.ReadRow(_data, filedIndex);
				OnAddRow(tdData);
				tdData.Reset();
				CompleteRowAdd(tdData);
			}
			Log.i(string.Format("Parse Success TDCubePrice"));
		}
		private static void OnAddRow(TDCubePrice memberInstance)
		{
			int key = memberInstance.plane_level;
			if(m_DataCache.ContainsKey(key))
			{
				// A row whose plane_level is already present is logged and left out of both
				// collections, so the first row with a key wins.
				Log.e(string.Format("Invaild,  TDCubePriceTable Id already exists {0}", key));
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
		static Dictionary<int, TDCubePrice> m_DataCache = new Dictionary<int, TDCubePrice>();
		static List<TDCubePrice> m_DataList = new List<TDCubePrice>();
		public static List<TDCubePrice> dataList 
		{
			get
			{
				return m_DataList;
			}
		}
		public static TDCubePrice GetData(int key)
		{
			if(m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];			
			}
			Log.w(string.Format("Can't find key {0} in TDCubePrice", key));
			return null;
		}
	}
}

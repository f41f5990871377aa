/*
 * Loads and serves the Cube table. Parse reads each row into a TDCube, and OnAddRow files it by
 * cube_level in a dictionary and, in file order, in a list. GetData, count and dataList read those
 * shared static collections.
 */
using System.Collections.Generic;
using Qarth;
namespace SydaTia.Game
{
	public static class TDCubeTable 
	{
		private static void CompleteRowAdd(TDCube tdData)
		{
		}
		static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "Cube");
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
			int[] filedIndex = _data.GetFieldIndex(TDCube.GetFieldHeadIndex());
			for(int r = 0; r < rowCount; ++ r)
			{
				TDCube tdData = new TDCube();
				tdData.ReadRow(_data, filedIndex);
				OnAddRow(tdData);
				tdData.Reset();
				CompleteRowAdd(tdData);
			}
			Log.i(string.Format("Parse Success TDCube"));
		}
		private static void OnAddRow(TDCube memberInstance)
		{
			int key = memberInstance.cube_level;
			// A row with a duplicate cube_level is logged as an error and skipped, keeping the
			// first. Because both collections grow together, count equals the list length.
			if(m_DataCache.ContainsKey(key))
			{
				Log.e(string.Format("Invaild,  TDCubeTable Id already exists {0}", key));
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
		static Dictionary<int, TDCube> m_DataCache = new Dictionary<int, TDCube>();
		static List<TDCube> m_DataList = new List<TDCube>();
		public static List<TDCube> dataList 
		{
			get
			{
				return m_DataList;
			}
		}
		public static TDCube GetData(int key)
		{
			// A missing key logs a warning and returns null, so callers must check the result.
			if(m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];			
			}
			Log.w(string.Format("Can't find key {0} in TDCube", key));
			return null;
		}
	}
}

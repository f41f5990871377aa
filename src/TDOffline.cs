/*
 * Holds one row of the offline table with min_time, max_time and revenue_multiple. ReadRow fills
 * these through the column map from GetFieldHeadIndex.
 */
using System.Collections.Generic;
using Qarth;
namespace SydaTia.Game
{
   	public class TDOffline
	{
		/// <summary>
		/// min_time is the key TDOfflineTable files rows under, so rows need distinct min_time
		/// values. max_time is not checked against it here.
		/// </summary>
		private EInt m_Min_time = 0;
		private EInt m_Max_time = 0;
		private EInt m_Revenue_multiple = 0;
		public void Reset()
		{
		}

        //最小时间
        public int min_time { get { return m_Min_time; } }
        //最大时间
        public int max_time { get { return m_Max_time; } }
        //系数
        public int revenue_multiple { get { return m_Revenue_multiple; } }
		public void ReadRow(DataStreamReader dataR, int[] filedIndex)
		{
			int fieldIndex = 0;
			while(true)
			{
				fieldIndex = dataR.MoreFieldOnRow();
				if( fieldIndex == -1 )
				{
					return;
				}
				switch(filedIndex[fieldIndex]) 
				{
				case 0:
					m_Min_time = dataR.ReadInt();
					continue;
				case 1:
					m_Max_time = dataR.ReadInt();
					continue;
				case 2:
					m_Revenue_multiple = dataR.ReadInt();
					continue;
				}					
			}
		}
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> dic = new Dictionary<string, int>(3);
			dic.Add("Min_time", 0);
			dic.Add("Max_time", 1);
			dic.Add("Revenue_multiple", 2);
			return dic;
		}
	}
}

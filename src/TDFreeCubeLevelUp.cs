/*
 * Holds one row of the free cube level-up table, keyed by minus_level in TDFreeCubeLevelUpTable.
 * ReadRow copies the minus_level, added_level and rate columns into fields through the column map
 * built from GetFieldHeadIndex.
 */
using System.Collections.Generic;
using Qarth;
namespace SydaTia.Game
{
   	public class TDFreeCubeLevelUp
	{
		private EInt m_Minus_level = 0;
		private EInt m_Added_level = 0;
		private EInt m_Rate = 0;
		public void Reset()
		{
		}

        //消耗平台的等级 玩家当前的平台等级-该
        public int minus_level { get { return m_Minus_level; } }
        //魔方直接升级等级
        public int added_level { get { return m_Added_level; } }
        //可能性
        public int rate { get { return m_Rate; } }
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
				// A cell whose column maps to no case is skipped, and a column missing from a row
				// leaves its field at 0.
				switch(filedIndex[fieldIndex]) 
				{
				case 0:
					m_Minus_level = dataR.ReadInt();
					continue;
				case 1:
					m_Added_level = dataR.ReadInt();
					continue;
				case 2:
					m_Rate = dataR.ReadInt();
					continue;
				}					
			}
		}
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> dic = new Dictionary<string, int>(3);
			dic.Add("Minus_level", 0);
			dic.Add("Added_level", 1);
			dic.Add("Rate", 2);
			return dic;
		}
	}
}

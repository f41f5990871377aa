/*
 * Holds one row of the free level table, keyed by plane_level in TDFreeLevelTable. ReadRow reads
 * cells until the reader reports -1 for the end of the row, and stores each cell in the field
 * named by its GetFieldHeadIndex case number.
 */
using System.Collections.Generic;
using Qarth;
namespace SydaTia.Game
{
   	public class TDFreeLevel
	{
		/// <summary>
		/// plane_level also serves as the table key, so it must differ between rows; otherwise
		/// later rows are dropped.
		/// </summary>
		private EInt m_Plane_level = 0;
		private EInt m_Free_Cube_level = 0;
		private EInt m_Level_Reward = 0;
		private EInt m_Ad_Pos = 0;
		public void Reset()
		{
		}

        //占用平台的等级
        public int plane_level { get { return m_Plane_level; } }
        //魔方类型
        public int free_Cube_level { get { return m_Free_Cube_level; } }
        //达到该平台等级奖励魔方
        public int level_Reward { get { return m_Level_Reward; } }
        //解开序列
        public int ad_Pos { get { return m_Ad_Pos; } }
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
					m_Plane_level = dataR.ReadInt();
					continue;
				case 1:
					m_Free_Cube_level = dataR.ReadInt();
					continue;
				case 2:
					m_Level_Reward = dataR.ReadInt();
					continue;
				case 3:
					m_Ad_Pos = dataR.ReadInt();
					continue;
				}					
			}
		}
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> dic = new Dictionary<string, int>(4);
			dic.Add("Plane_level", 0);
			dic.Add("Free_Cube_level", 1);
			dic.Add("Level_Reward", 2);
			dic.Add("Ad_Pos", 3);
			return dic;
		}
	}
}

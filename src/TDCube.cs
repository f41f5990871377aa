/*
 * Holds one row of the cube table, read by TDCubeTable.Parse. The table builds a column map from
 * GetFieldHeadIndex, then calls ReadRow once per row, and ReadRow stores each cell in the matching
 * private field. The fields behind the public getters are set only by ReadRow, so a column absent
 * from a row keeps its default.
 */
using System.Collections.Generic;
using Qarth;
namespace SydaTia.Game
{
   	public class TDCube
	{
		/// <summary>
		/// cube_level is the key TDCubeTable uses for lookup and duplicate checks, so it must be
		/// unique across rows.
		/// </summary>
		private EInt m_Cube_level = 0;
		private string m_Cube_name;
		private EFloat m_Earnings = 0;
		private EFloat m_Speed = 0;
		private EFloat m_SpeedMax = 0;
		private string m_Color;
		private string m_DescTxt;
		public void Reset()
		{
		}

        //魔方类型
        public int cube_level { get { return m_Cube_level; } }
        //魔方名称
        public string cube_name { get { return m_Cube_name; } }
        //收益系数
        public float earnings { get { return m_Earnings; } }
        //减少时间
        public float speed { get { return m_Speed; } }
        //最大速度
        public float speedMax { get { return m_SpeedMax; } }
        //魔方颜色
        public string color { get { return m_Color; } }
        //魔方描述
        public string descTxt { get { return m_DescTxt; } }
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
				// If two column positions map to the same case, the field is read twice and the
				// later value wins.
				switch(filedIndex[fieldIndex]) 
				{
				case 0:
					m_Cube_level = dataR.ReadInt();
					continue;
				case 1:
					m_Cube_name = dataR.ReadString();
					continue;
				case 2:
					m_Earnings = dataR.ReadFloat();
					continue;
				case 3:
					m_Speed = dataR.ReadFloat();
					continue;
				case 4:
					m_SpeedMax = dataR.ReadFloat();
					continue;
				case 5:
					m_Color = dataR.ReadString();
					continue;
				case 6:
					m_DescTxt = dataR.ReadString();
					continue;
				}					
			}
		}
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> dic = new Dictionary<string, int>(7);
			dic.Add("Cube_level", 0);
			dic.Add("Cube_name", 1);
			dic.Add("Earnings", 2);
			dic.Add("Speed", 3);
			dic.Add("SpeedMax", 4);
			dic.Add("Color", 5);
			dic.Add("DescTxt", 6);
			return dic;
		}
	}
}

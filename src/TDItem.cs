/*
 * Holds one row of an item table with id, price, time and a text field. ReadRow fills them from a
 * DataStreamReader using the column map that GetFieldHeadIndex seeds.
 */
using System.Collections.Generic;
using Qarth;
namespace SydaTia.Game
{
   	public class TDItem
	{
		private EInt m_Id = 0;
		private EInt m_Price = 0;
		private EInt m_Time = 0;
		private string m_Txt1;
		public void Reset()
		{
		}

        //礼包索引
        public int id { get { return m_Id; } }
        //价格 根据价格自动判断奖励类型
        public int price { get { return m_Price; } }
        //离线声望收益时间 秒
        public int time { get { return m_Time; } }
        //txt:这里写描述内容
        public string txt1 { get { return m_Txt1; } }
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
				// A position whose mapped value has no case falls out of the switch, and the loop
				// moves on to the next cell.
				switch(filedIndex[fieldIndex]) 
				{
				case 0:
					m_Id = dataR.ReadInt();
					continue;
				case 1:
					m_Price = dataR.ReadInt();
					continue;
				case 2:
					m_Time = dataR.ReadInt();
					continue;
				case 3:
					m_Txt1 = dataR.ReadString();
					continue;
				}					
			}
		}
		/// <summary>
		/// The case numbers in this dictionary must stay in step with the switch in ReadRow.
		/// </summary>
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> dic = new Dictionary<string, int>(4);
			dic.Add("Id", 0);
			dic.Add("Price", 1);
			dic.Add("Time", 2);
			dic.Add("Txt1", 3);
			return dic;
		}
	}
}

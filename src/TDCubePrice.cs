/*
 * Holds one row of the cube price table, keyed by plane_level in TDCubePriceTable. ReadRow fills
 * the fields through the column map from GetFieldHeadIndex. GetInComePerSce then derives an income
 * figure from two of those fields once the row is read.
 */
using System.Collections.Generic;
using Qarth;
namespace SydaTia.Game
{
   	public class TDCubePrice
	{
		private EInt m_Plane_level = 0;
		private EInt m_Per_circle_time = 0;
		/// <summary>
		/// Profit is kept as a string and turned into a long only inside GetInComePerSce.
		/// </summary>
		private string m_Profit_per_sec;
		private EInt m_Merge_exp = 0;
		private string m_Plane_price;
		private EFloat m_Plane_price_coefficient = 0;
		private EInt m_Can_buy_plane_level = 0;
		private EInt m_Diamond_Price = 0;
		public void Reset()
		{
		}

        //计算总收益
        public long GetInComePerSce()
        {
            // Divides the parsed profit by the cycle time with long division, which truncates. For
            // example, if String2Int64 gives 1000 and per_circle_time is 3, the result is 333. A
            // per_circle_time of 0, which includes a row without that column, makes the division
            // throw.
            return Helper.String2Int64(profit_per_sec) / per_circle_time;
        }
        //关卡
        public int plane_level { get { return m_Plane_level; } }
        //循环一次的时间
        public int per_circle_time { get { return m_Per_circle_time; } }
        //盈利/秒
        public string profit_per_sec { get { return m_Profit_per_sec; } }
        //平台升级获得的经验
        public int merge_exp { get { return m_Merge_exp; } }
        //魔方购买价格
        public string plane_price { get { return m_Plane_price; } }
        //魔方购买价格系数
        public float plane_price_coefficient { get { return m_Plane_price_coefficient; } }
        //可购买魔方的阶级
        public int can_buy_plane_level { get { return m_Can_buy_plane_level; } }
        //钻石购买价格
        public int diamond_Price { get { return m_Diamond_Price; } }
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
				// These case numbers must match the values GetFieldHeadIndex assigns to each
				// header.
				switch(filedIndex[fieldIndex]) 
				{
				case 0:
					m_Plane_level = dataR.ReadInt();
					continue;
				case 1:
					m_Per_circle_time = dataR.ReadInt();
					continue;
				case 2:
					m_Profit_per_sec = dataR.ReadString();
					continue;
				case 3:
					m_Merge_exp = dataR.ReadInt();
					continue;
				case 4:
					m_Plane_price = dataR.ReadString();
					continue;
				case 5:
					m_Plane_price_coefficient = dataR.ReadFloat();
					continue;
				case 6:
					m_Can_buy_plane_level = dataR.ReadInt();
					continue;
				case 7:
					m_Diamond_Price = dataR.ReadInt();
					continue;
				}					
			}
		}
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> dic = new Dictionary<string, int>(8);
			dic.Add("Plane_level", 0);
			dic.Add("Per_circle_time", 1);
			dic.Add("Profit_per_sec", 2);
			dic.Add("Merge_exp", 3);
			dic.Add("Plane_price", 4);
			dic.Add("Plane_price_coefficient", 5);
			dic.Add("Can_buy_plane_level", 6);
			dic.Add("Diamond_Price", 7);
			return dic;
		}
	}
}

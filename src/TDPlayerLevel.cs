/*
 * Holds one row of the player level table: the user level, the experience needed to level up, a
 * plane limit, a reward string and a diamond reward. ReadRow reads cells until the reader returns
 * -1, and stores each in the field chosen by the column map built from GetFieldHeadIndex.
 */
using System.Collections.Generic;
using Qarth;
namespace SydaTia.Game
{
   	public class TDPlayerLevel
	{
		private EInt m_User_level = 0;
		private EInt m_Level_up_exp = 0;
		private EInt m_Max_plane = 0;
		/// <summary>
		/// The reward is kept as an unparsed string. A row without this column leaves it null,
		/// whereas the numeric fields default to 0.
		/// </summary>
		private string m_Level_up_reward;
		private EInt m_Reward_diamond = 0;
		public void Reset()
		{
		}

        //玩家等级
        public int user_level { get { return m_User_level; } }
        //升级所需经验
        public int level_up_exp { get { return m_Level_up_exp; } }
        //可开放魔方（暂时没用）
        public int max_plane { get { return m_Max_plane; } }
        //等级钻石之外的其他奖励类型（暂时没用）
        public string level_up_reward { get { return m_Level_up_reward; } }
        //升级奖励钻石
        public int reward_diamond { get { return m_Reward_diamond; } }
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
					m_User_level = dataR.ReadInt();
					continue;
				case 1:
					m_Level_up_exp = dataR.ReadInt();
					continue;
				case 2:
					m_Max_plane = dataR.ReadInt();
					continue;
				case 3:
					m_Level_up_reward = dataR.ReadString();
					continue;
				case 4:
					m_Reward_diamond = dataR.ReadInt();
					continue;
				}					
			}
		}
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> dic = new Dictionary<string, int>(5);
			dic.Add("User_level", 0);
			dic.Add("Level_up_exp", 1);
			dic.Add("Max_plane", 2);
			dic.Add("Level_up_reward", 3);
			dic.Add("Reward_diamond", 4);
			return dic;
		}
	}
}

/*
 * Holds one row of an achievement-type table. ReadRow fills the id and process fields from a
 * DataStreamReader, using a column map built from GetFieldHeadIndex.
 */
using System.Collections.Generic;
using Qarth;
namespace SydaTia.Game
{
   	public class TDAchievementType
	{
		private EInt m_Id = 0;
		private string m_Process;
		public void Reset()
		{
		}

        //成就类型  方便存档
        public int id { get { return m_Id; } }
        //成就进程  分母
        public string process { get { return m_Process; } }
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
				// filedIndex turns the reader's column position into a case number from
				// GetFieldHeadIndex; a position that maps to no case is skipped and the loop reads
				// on.
				switch(filedIndex[fieldIndex]) 
				{
				case 0:
					m_Id = dataR.ReadInt();
					continue;
				case 1:
					m_Process = dataR.ReadString();
					continue;
				}					
			}
		}
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> dic = new Dictionary<string, int>(2);
			dic.Add("Id", 0);
			dic.Add("Process", 1);
			return dic;
		}
	}
}

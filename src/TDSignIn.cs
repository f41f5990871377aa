/*
 * Represents one SignIn table row with an integer id and reward. ReadRow walks the row's fields
 * and, through the column index array derived from GetFieldHeadIndex, stores Id and Reward in
 * their EInt fields; both stay 0 when a column is absent.
 */
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    public class TDSignIn
    {
        private EInt m_Id = 0;
        public int id
        {
            get
            {
                return m_Id;
            }
        }

        private EInt m_Reward = 0;
        public int reward
        {
            get
            {
                return m_Reward;
            }
        }

        public void Reset()
        {
        }

        public void ReadRow(DataStreamReader dataR, int[] filedIndex)
        {
            int filedCount = 0;
            while((filedCount = dataR.MoreFieldOnRow()) != -1)
            {
                switch(filedIndex[filedCount])
                {
                    case 0: // Id
                        m_Id = dataR.ReadInt();
                        break;
                    case 1: // Reward
                        m_Reward = dataR.ReadInt();
                        break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            // Values 0 and 1 must match the case labels in ReadRow.
            Dictionary<string, int> dict = new Dictionary<string, int>(2);
            dict.Add("Id", 0);
            dict.Add("Reward", 1);
            return dict;
        }
    }
}

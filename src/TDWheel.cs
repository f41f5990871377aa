/*
 * Represents one Wheel table row: a spin id, a reward type and amount, two integer weights named
 * normal and special, and a text string. ReadRow assigns the fields from a DataStreamReader
 * through the index array built from GetFieldHeadIndex. Each integer is held in an EInt and
 * exposed as int.
 */
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    public class TDWheel
    {
        private EInt m_Spin_id = 0;
        public int spin_id
        {
            get
            {
                return m_Spin_id;
            }
        }

        private EInt m_Reward_type = 0;
        public int reward_type
        {
            get
            {
                return m_Reward_type;
            }
        }

        private EInt m_Reward_num = 0;
        public int reward_num
        {
            get
            {
                return m_Reward_num;
            }
        }

        /// <summary>
        /// weight_normal and weight_special are separate columns; each reads 0 if the file lacks
        /// it.
        /// </summary>
        private EInt m_Weight_normal = 0;
        public int weight_normal
        {
            get
            {
                return m_Weight_normal;
            }
        }

        private EInt m_Weight_special = 0;
        public int weight_special
        {
            get
            {
                return m_Weight_special;
            }
        }

        /// <summary>
        /// txt is the only string field and stays null if its column is absent.
        /// </summary>
        private string m_Txt;
        public string txt
        {
            get
            {
                return m_Txt;
            }
        }

        public void Reset()
        {
        }

        public void ReadRow(DataStreamReader dataR, int[] filedIndex)
        {
            int filedCount = 0;
            // Loops until MoreFieldOnRow returns -1; each field position is mapped through
            // filedIndex to a case, and a value without a case stores nothing.
            while((filedCount = dataR.MoreFieldOnRow()) != -1)
            {
                switch(filedIndex[filedCount])
                {
                    case 0: // Spin_id
                        m_Spin_id = dataR.ReadInt();
                        break;
                    case 1: // Reward_type
                        m_Reward_type = dataR.ReadInt();
                        break;
                    case 2: // Reward_num
                        m_Reward_num = dataR.ReadInt();
                        break;
                    case 3: // Weight_normal
                        m_Weight_normal = dataR.ReadInt();
                        break;
                    case 4: // Weight_special
                        m_Weight_special = dataR.ReadInt();
                        break;
                    case 5: // Txt
                        m_Txt = dataR.ReadString();
                        break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            // These six numbers are the case labels in ReadRow; adding a column means adding both
            // an entry here and a case there.
            Dictionary<string, int> dict = new Dictionary<string, int>(6);
            dict.Add("Spin_id", 0);
            dict.Add("Reward_type", 1);
            dict.Add("Reward_num", 2);
            dict.Add("Weight_normal", 3);
            dict.Add("Weight_special", 4);
            dict.Add("Txt", 5);
            return dict;
        }
    }
}

/*
 * Represents one row of the ShopItem table: an equipment id, name, type and level, plus value and
 * price kept as raw strings. ReadRow fills the fields from a DataStreamReader through the column
 * index array built from GetFieldHeadIndex. TDShopItemTable keys the rows by equip_id and splits
 * them by equip_type.
 */
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    public class TDShopItem
    {
        /// <summary>
        /// equip_id is the table key; TDShopItemTable.GetRateByTypeLv probes ids from 1 to count.
        /// </summary>
        private EInt m_Equip_id = 0;
        public int equip_id
        {
            get
            {
                return m_Equip_id;
            }
        }

        private string m_Equip_name;
        public string equip_name
        {
            get
            {
                return m_Equip_name;
            }
        }

        private EInt m_Equip_type = 0;
        public int equip_type
        {
            get
            {
                return m_Equip_type;
            }
        }

        /// <summary>
        /// Kept as text; TDShopItemTable.GetRateByTypeLv converts it with Helper.String2Float when
        /// a rate is asked for.
        /// </summary>
        private string m_Equip_value;
        public string equip_value
        {
            get
            {
                return m_Equip_value;
            }
        }

        private string m_Equip_price;
        public string equip_price
        {
            get
            {
                return m_Equip_price;
            }
        }

        private EInt m_Equip_level = 0;
        public int equip_level
        {
            get
            {
                return m_Equip_level;
            }
        }

        public void Reset()
        {
        }

        public void ReadRow(DataStreamReader dataR, int[] filedIndex)
        {
            int filedCount = 0;
            // Reads fields until MoreFieldOnRow returns -1, mapping each position through
            // filedIndex to a case below; fields absent from the file keep 0 or null.
            while((filedCount = dataR.MoreFieldOnRow()) != -1)
            {
                switch(filedIndex[filedCount])
                {
                    case 0: // Equip_id
                        m_Equip_id = dataR.ReadInt();
                        break;
                    case 1: // Equip_name
                        m_Equip_name = dataR.ReadString();
                        break;
                    case 2: // Equip_type
                        m_Equip_type = dataR.ReadInt();
                        break;
                    case 3: // Equip_value
                        m_Equip_value = dataR.ReadString();
                        break;
                    case 4: // Equip_price
                        m_Equip_price = dataR.ReadString();
                        break;
                    case 5: // Equip_level
                        m_Equip_level = dataR.ReadInt();
                        break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            // The case numbers in ReadRow depend on these values, so both must change together.
            Dictionary<string, int> dict = new Dictionary<string, int>(6);
            dict.Add("Equip_id", 0);
            dict.Add("Equip_name", 1);
            dict.Add("Equip_type", 2);
            dict.Add("Equip_value", 3);
            dict.Add("Equip_price", 4);
            dict.Add("Equip_level", 5);
            return dict;
        }
    }
}

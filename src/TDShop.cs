/*
 * Represents one row of the Shop table with read-only string and integer fields. GetFieldHeadIndex
 * names the columns and gives each a number. The table code turns those numbers into an index
 * array, and ReadRow uses it to send each field of a row to the right member. Integer fields are
 * stored as EInt and returned as int.
 */
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    public class TDShop
    {
        private string m_Id;
        public string id
        {
            get
            {
                return m_Id;
            }
        }

        private string m_Name;
        public string name
        {
            get
            {
                return m_Name;
            }
        }

        /// <summary>
        /// Columns missing from the file leave fields at their initial values: 0 for itemID and
        /// null for the strings.
        /// </summary>
        private EInt m_ItemID = 0;
        public int itemID
        {
            get
            {
                return m_ItemID;
            }
        }

        private string m_Discount;
        public string discount
        {
            get
            {
                return m_Discount;
            }
        }

        private string m_PurchaseState;
        public string purchaseState
        {
            get
            {
                return m_PurchaseState;
            }
        }

        private string m_PurchaseID;
        public string purchaseID
        {
            get
            {
                return m_PurchaseID;
            }
        }

        private string m_ItemIcon;
        public string itemIcon
        {
            get
            {
                return m_ItemIcon;
            }
        }

        public void Reset()
        {
        }

        public void ReadRow(DataStreamReader dataR, int[] filedIndex)
        {
            int filedCount = 0;
            // MoreFieldOnRow gives the position of the next field on the current row, or -1 when
            // the row ends; filedIndex maps that position to a case number below.
            while((filedCount = dataR.MoreFieldOnRow()) != -1)
            {
                // A value with no matching case assigns nothing.
                switch(filedIndex[filedCount])
                {
                    case 0: // Id
                        m_Id = dataR.ReadString();
                        break;
                    case 1: // Name
                        m_Name = dataR.ReadString();
                        break;
                    case 2: // ItemID
                        m_ItemID = dataR.ReadInt();
                        break;
                    case 3: // Discount
                        m_Discount = dataR.ReadString();
                        break;
                    case 4: // PurchaseState
                        m_PurchaseState = dataR.ReadString();
                        break;
                    case 5: // PurchaseID
                        m_PurchaseID = dataR.ReadString();
                        break;
                    case 6: // ItemIcon
                        m_ItemIcon = dataR.ReadString();
                        break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            // These numbers must match the case labels in ReadRow; changing one without the other
            // sends values to the wrong field.
            Dictionary<string, int> dict = new Dictionary<string, int>(7);
            dict.Add("Id", 0);
            dict.Add("Name", 1);
            dict.Add("ItemID", 2);
            dict.Add("Discount", 3);
            dict.Add("PurchaseState", 4);
            dict.Add("PurchaseID", 5);
            dict.Add("ItemIcon", 6);
            return dict;
        }
    }
}

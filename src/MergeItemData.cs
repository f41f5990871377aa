/*
 * Serializable state of one merge slot. It caches the price config row that matches its current
 * level.
 */
using Qarth;

namespace SydaTia.Game
{
    public class MergeItemData : IDataClass
    {
        public MergeItemData()
        {
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }

        public int id;
        public int level;
        TDCubePrice m_Conf;
        
        /// <summary>
        /// 0可用1锁定
        /// </summary>
        public int isLock = 1;

        public TDCubePrice Conf()
        {
            // Refetches when no row is cached or the level has changed since caching, so upgrading
            // a slot always returns the matching row.
            if (m_Conf == null ||m_Conf.plane_level != level)
            {
                m_Conf = TDCubePriceTable.GetData(level);
            }

            return m_Conf;
        }
    }
}

/*
 * Gathers the metadata of every table so that TableModule.Load can read them in a single call, in
 * the order given.
 */
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// Every game table, in load order, for the table loader.
    /// </summary>
    public static class GameTables
    {
        public static TDTableMetaData[] all
        {
            get
            {
                // A new array is built on each read, so changing the returned array does not alter
                // the list.
                return new TDTableMetaData[]
                {
                    TDCubeTable.metaData,
                    TDCubePriceTable.metaData,
                    TDPlayerLevelTable.metaData,
                    TDFreeLevelTable.metaData,
                    TDFreeCubeLevelUpTable.metaData,
                    TDOfflineTable.metaData,
                    TDShopItemTable.metaData,
                    TDShopTable.metaData,
                    TDSignInTable.metaData,
                    TDLanguageTable.metaData,
                };
            }
        }
    }
}

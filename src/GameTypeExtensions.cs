/*
 * Helpers on UIMgr and BigInteger used by the game code.
 */
using Qarth;

namespace SydaTia.Game
{
    public static class GameTypeExtensions
    {
        /// <summary>The open CoinTopPanel, or null.</summary>
        public static CoinTopPanel GetCoinTopPanel(this UIMgr uiMgr)
        {
            // The as cast gives null both when no panel is found and when the panel found has
            // another type.
            return uiMgr.FindPanel(UIID.CoinTopPanel) as CoinTopPanel;
        }

        /// <summary>
        /// Passes the call straight to BigIntToShortHelper with the same arguments.
        /// </summary>
        public static string BigToShortString(this BigInteger num, BigIntToShortHelper.ShortType showtype, string seq)
        {
            return BigIntToShortHelper.BigToShortString(num, showtype, seq);
        }
    }
}

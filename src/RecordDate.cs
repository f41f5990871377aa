/*
 * Keeps a high percentage that can only rise. SetHighPer and ResetDailyDate both mark data dirty,
 * even when nothing changed.
 */
using Qarth;
namespace SydaTia.Game
{
    public class RecordDate : DataDirtyHandler
    {
        public int highPer;

        public void SetHighPer(int per)
        {
            if (per > highPer)
            {
                highPer = per;
            }

            SetDataDirty();
        }

        public void ResetDailyDate()
        {
            SetDataDirty();
        }
    }
}

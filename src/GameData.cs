/*
 * Holds the saved game state: level, last play time, free video count, and three nested records
 * (RecordDate, MergeData, PlayerData). A new player gets InitWithEmptyData, and a loaded save gets
 * OnDataLoadFinish. Both paths share PlayerInfoMgr.dataDirtyRecorder, so any change marked through
 * SetDataDirty reaches the same recorder. The level, time and video methods each change one field
 * and then mark the data dirty.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// 存储关卡数据，关卡相关的数据访问走LevelSystem提供的接口
    /// </summary>
    public class GameData : IDataClass
    {
        /// <summary>
        /// Static accessor to the single instance that DataClassHandler manages.
        /// </summary>
        public static GameData data { get { return DataClassHandler<GameData>.data; } }

        public string lastPlayTimeString;
        public int currentLevel;

        public RecordDate m_RecordDate;
        public MergeData m_MergeData;
        public PlayerData m_PlayerData;

        public int m_FreeVideoCount;
        public string lastFreeVideoTime;

        public GameData()
        {
            // Registers with the shared recorder at construction, so SetDataDirty calls on this
            // object are tracked from the start.
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }

        /// <summary>
        /// 用户初始化数据
        /// </summary>
        public override void InitWithEmptyData()
        {
            Log.w("InitWithEmptyData");
            lastPlayTimeString = "0";
            currentLevel = 0;

            m_FreeVideoCount = 3;
            lastFreeVideoTime = "0";

            m_RecordDate = new RecordDate();

            m_MergeData = new MergeData();
            m_MergeData.InitData();

            m_PlayerData = new PlayerData();
            m_PlayerData.InitWithEmptyData();
        }

        /// <summary>
        /// 当数据加载完毕的时候，如果有需要做额外的事情，可以在这里做
        /// </summary>
        public override void OnDataLoadFinish()
        {
            // Deserialized nested objects are not attached to the recorder, so each is attached
            // here. All three must be non-null for this to run. PlayerData then rebuilds its
            // BigInteger coin from the saved string.
            m_RecordDate.SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
            m_MergeData.SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
            m_PlayerData.SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
            m_PlayerData.OnDataLoadFinish();
        }
        
        public void ResetData()
        {
            // Clears the record's dirty state first, then replaces every field and nested object
            // with fresh defaults.
            m_RecordDate.ResetDataDirty();
            InitWithEmptyData();
        }

        #region Level
        public void AddLevel(int level = 1)
        {
            currentLevel += level;
            SetDataDirty();
        }

        #endregion

        #region Time
        public void SetLastPlayTime(string time)
        {
            // Both strings are parsed as long, so a non-numeric value throws. Starting from "0",
            // any positive stamp is accepted. A stamp of 50 after 80 is ignored, which keeps the
            // value from moving backwards.
            if (long.Parse(time) > long.Parse(lastPlayTimeString))
            {
                lastPlayTimeString = time;
                SetDataDirty();
            }
        }
        #endregion

        #region FreeVideoTime
        public void RecordFreeVideoTime()
        {
            // Stores the current timestamp string, which is later compared against the current
            // time.
            lastFreeVideoTime = GameExtensions.GetTimeStamp();
            SetDataDirty();
        }
        
        public void AddFreeVideoTimes(int count)
        {
            // Clamps the count to the range 0..3. Example: 2 + 5 = 7 becomes 3, and 1 - 4 = -3
            // becomes 0.
            m_FreeVideoCount += count;
            if (m_FreeVideoCount < 0)
            {
                m_FreeVideoCount = 0;
            }

            if (m_FreeVideoCount > 3)
            {
                m_FreeVideoCount = 3;
            }
            
            SetDataDirty();
        }
        #endregion

        public void ResetDailyData()
        {
            m_RecordDate.ResetDailyDate();
        }
    }
}

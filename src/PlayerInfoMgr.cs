/*
 * Player data handler over GameData: constructing it calls Load and then EnableAutoSave, and it
 * exposes a static item event system and a dirty-data recorder shared by all callers.
 */
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// 对玩家所有信息的管理，只负责数据的相关操作，不提供其他接口
    /// </summary>

    public class PlayerInfoMgr : DataClassHandler<GameData>
    {
        //全局使用Item事件系统
        public static EventSystem itemEventSystem = new EventSystem();
        //数据脏标志，存储各个地方对应的数据更新
        public static DataDirtyRecorder dataDirtyRecorder = new DataDirtyRecorder();

        public PlayerInfoMgr()
        {
            Load();
            EnableAutoSave();
        }
    }
}

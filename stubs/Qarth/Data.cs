// Stand-in for the Qarth framework (namespace Qarth): working replacement of the saved data.
// DataClassHandler<T> keeps one T, saved as JSON (its public fields) in
// Application.persistentDataPath/<T's name>.json.
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Qarth
{
    /// <summary>Shared dirty mark of a data tree.</summary>
    public class DataDirtyRecorder
    {
        public bool isDirty;
    }

    public class DataDirtyHandler
    {
        internal DataDirtyRecorder m_Recorder;
        internal bool m_IsDirty;

        public void SetDirtyRecorder(DataDirtyRecorder recorder) { m_Recorder = recorder; }
        public void SetDataDirty()
        {
            m_IsDirty = true;
            if (m_Recorder != null) m_Recorder.isDirty = true;
        }
        public void ResetDataDirty() { m_IsDirty = false; }
    }

    public class IDataClass : DataDirtyHandler
    {
        public virtual void InitWithEmptyData() { }
        public virtual void OnDataLoadFinish() { }
    }

    public class DataClassHandler<T> where T : IDataClass, new()
    {
        static T s_Data;
        static int s_AutoSaveTimer = -1;
        static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };
        static string FilePath { get { return System.IO.Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json"); } }

        public static T data { get { return s_Data; } }

        /// <summary>Reads the saved file, else makes empty data (InitWithEmptyData); then OnDataLoadFinish.</summary>
        public static void Load()
        {
            s_Data = null;
            if (File.Exists(FilePath))
            {
                try { s_Data = JsonSerializer.Deserialize<T>(File.ReadAllText(FilePath), s_Json); }
                catch (JsonException e) { Log.e("Saved data {0} is unreadable: {1}", FilePath, e.Message); }
            }
            if (s_Data == null)
            {
                s_Data = new T();
                s_Data.InitWithEmptyData();
            }
            s_Data.OnDataLoadFinish();
        }

        /// <summary>Writes the data; with onlyIfDirty, only when it was marked dirty since the last write.</summary>
        public static void Save(bool onlyIfDirty = false)
        {
            if (s_Data == null) return;
            var recorder = s_Data.m_Recorder;
            if (onlyIfDirty && !s_Data.m_IsDirty && (recorder == null || !recorder.isDirty)) return;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Data, s_Json));
            s_Data.m_IsDirty = false;
            if (recorder != null) recorder.isDirty = false;
        }

        /// <summary>From now on the Timer writes dirty data once a frame.</summary>
        public static void EnableAutoSave()
        {
            Timer.S.Cancel(s_AutoSaveTimer);
            s_AutoSaveTimer = Timer.S.Post2Really(_ => Save(true), 0, -1);
        }
    }
}

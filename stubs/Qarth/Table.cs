// Stand-in for the Qarth framework (namespace Qarth): working replacement of the table reader.
// A table file is UTF-8 text under the Resources folder named as its TDTableMetaData: a header
// line of field names, then one line per row, fields separated by tabs; blank lines are skipped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Qarth
{
    public class TDTableMetaData
    {
        public readonly Action<byte[]> parse;
        public readonly string fileName;
        public TDTableMetaData(Action<byte[]> parse, string fileName) { this.parse = parse; this.fileName = fileName; }
    }

    public static class TableModule
    {
        /// <summary>Reads each table's file (Resources.FindFile(fileName)) and hands its bytes to its parse.</summary>
        public static void Load(params TDTableMetaData[] tables)
        {
            foreach (var t in tables)
            {
                string file = UnityEngine.Resources.FindFile(t.fileName);
                if (file == null) Log.e("Table file {0} is absent", t.fileName);
                else t.parse(File.ReadAllBytes(file));
            }
        }
    }

    public class DataStreamReader
    {
        readonly string[] m_Head;
        readonly List<string[]> m_Rows;
        int m_Row, m_Col, m_Cur;

        public DataStreamReader(byte[] data)
        {
            var lines = Encoding.UTF8.GetString(data).TrimStart('\uFEFF').Split('\n')
                .Select(l => l.TrimEnd('\r')).Where(l => l.Trim().Length > 0).ToList();
            m_Head = lines.Count > 0 ? lines[0].Split('\t').Select(h => h.Trim()).ToArray() : new string[0];
            m_Rows = lines.Skip(1).Select(l => l.Split('\t')).ToList();
        }

        public int GetRowCount() { return m_Rows.Count; }

        /// <summary>For each column of the file, the number that heads gives its name, or -1.</summary>
        public int[] GetFieldIndex(Dictionary<string, int> heads)
        {
            return m_Head.Select(h => heads.TryGetValue(h, out var i) ? i : -1).ToArray();
        }

        /// <summary>Moves to the next column of the current row and returns it; at the row's end, -1 and the next row.</summary>
        public int MoreFieldOnRow()
        {
            if (m_Row < m_Rows.Count && m_Col < m_Head.Length) return m_Cur = m_Col++;
            m_Row++;
            m_Col = 0;
            return -1;
        }

        public string ReadString() { var r = m_Rows[m_Row]; return m_Cur < r.Length ? r[m_Cur] : ""; }
        public int ReadInt() { var s = ReadString().Trim(); return s == "" ? 0 : int.Parse(s, CultureInfo.InvariantCulture); }
        public float ReadFloat() { var s = ReadString().Trim(); return s == "" ? 0 : float.Parse(s, CultureInfo.InvariantCulture); }
    }

    /// <summary>Strings by key from the "Language" table (columns Key and Value), loaded on first use if not loaded before.</summary>
    public static class TDLanguageTable
    {
        static Dictionary<string, string> s_Data;
        public static readonly TDTableMetaData metaData = new TDTableMetaData(Parse, "Language");

        public static void Parse(byte[] fileData)
        {
            s_Data = new Dictionary<string, string>();
            var r = new DataStreamReader(fileData);
            int[] index = r.GetFieldIndex(new Dictionary<string, int> { { "Key", 0 }, { "Value", 1 } });
            for (int row = 0; row < r.GetRowCount(); row++)
            {
                string key = null, value = "";
                for (int f; (f = r.MoreFieldOnRow()) != -1;)
                    if (index[f] == 0) key = r.ReadString(); else if (index[f] == 1) value = r.ReadString();
                if (key != null) s_Data[key] = value;
            }
        }

        /// <summary>The string for key; an absent key gives the key itself, with a warning.</summary>
        public static string Get(string key)
        {
            if (s_Data == null) TableModule.Load(metaData);
            if (s_Data != null && s_Data.TryGetValue(key, out var v)) return v;
            Log.w("No language string {0}", key);
            return key;
        }
    }
}

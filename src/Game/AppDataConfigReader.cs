using System;
using System.Collections.Generic;

namespace Game
{
    public class AppDataConfigReader
    {
        /// <summary>
        /// The first line names the columns. Each further line makes a T whose public fields take the
        /// values of the columns of their name, keyed by the first column.
        /// </summary>
        public void StartReadCsv<T>(Dictionary<string, T> dic, string path) where T : new()
        {
            string[] lines = FileUtils.getInstance().getTextFile(path).Replace("\r", "").Split('\n');
            string[] columns = lines[0].Split(',');
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Trim() == "")
                {
                    continue;
                }
                string[] values = lines[i].Split(',');
                T row = new T();
                for (int c = 0; c < columns.Length && c < values.Length; c++)
                {
                    var field = typeof(T).GetField(columns[c].Trim());
                    if (field != null)
                    {
                        field.SetValue(row, Convert.ChangeType(values[c], field.FieldType));
                    }
                }
                dic[values[0]] = row;
            }
        }
    }
}

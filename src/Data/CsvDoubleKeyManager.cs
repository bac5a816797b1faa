/*
 * Loads two-key config tables on first use and caches them per row type. Each row's first two
 * columns become the integer outer and inner keys, and the row fills a new T. Lookups return null
 * when either key is missing.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 双键配置表：第一列为外键（如兵种id），第二列为内键（如等级），均为整数，按文件顺序保存。
/// </summary>
public class CsvDoubleKeyManager
{
    private static CsvDoubleKeyManager mInstance;

    public static CsvDoubleKeyManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new CsvDoubleKeyManager();
            }
            return mInstance;
        }
    }

    private Dictionary<Type, object> mTables = new Dictionary<Type, object>();

    public Dictionary<int, Dictionary<int, T>> GetCsv<T>() where T : class, new()
    {
        object table;
        if (!mTables.TryGetValue(typeof(T), out table))
        {
            string[] headers;
            Dictionary<int, Dictionary<int, T>> dict = new Dictionary<int, Dictionary<int, T>>();
            // The file name is the type's name, read through CsvManager.ReadRows.
            foreach (var row in CsvManager.ReadRows(typeof(T).Name, out headers))
            {
                // Key cells must be integers; int.Parse throws otherwise.
                int key1 = int.Parse(row[headers[0]]);
                int key2 = int.Parse(row[headers[1]]);
                if (!dict.ContainsKey(key1))
                {
                    dict.Add(key1, new Dictionary<int, T>());
                }
                // A repeated key pair makes Add throw, so each (key1, key2) must be unique.
                dict[key1].Add(key2, CsvManager.FillRow<T>(row));
            }
            table = dict;
            mTables.Add(typeof(T), table);
        }
        return (Dictionary<int, Dictionary<int, T>>)table;
    }

    // 找不到时返回 null
    public Dictionary<int, T> GetDataByType<T>(int key1) where T : class, new()
    {
        Dictionary<int, T> dict;
        // Loads the table on the first call.
        GetCsv<T>().TryGetValue(key1, out dict);
        return dict;
    }

    public T GetData<T>(int key1, int key2) where T : class, new()
    {
        T data = null;
        Dictionary<int, T> dict = GetDataByType<T>(key1);
        if (dict != null)
        {
            dict.TryGetValue(key2, out data);
        }
        return data;
    }
}

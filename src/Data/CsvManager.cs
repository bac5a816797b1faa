/*
 * Loads single-key config tables from Resources/Config by type name. Each CSV row becomes a new T
 * whose public fields are filled by column name. Each table is cached, so its file is read only
 * once. ReadRows also serves readers that want the raw rows, mapped from column name to text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using LumenWorks.Framework.IO.Csv;

/// <summary>
/// 单键配置表：Resources/Config/表名.csv，第一列为键，按文件中的顺序保存。
/// </summary>
public class CsvManager
{
    private static CsvManager mInstance;

    public static CsvManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new CsvManager();
            }
            return mInstance;
        }
    }

    private Dictionary<Type, object> mTables = new Dictionary<Type, object>();

    public Dictionary<string, T> GetCsv<T>() where T : class, new()
    {
        object table;
        if (!mTables.TryGetValue(typeof(T), out table))
        {
            string[] headers;
            Dictionary<string, T> dict = new Dictionary<string, T>();
            foreach (var row in ReadRows(typeof(T).Name, out headers))
            {
                // The first column's text is the key. A duplicate key makes Add throw.
                dict.Add(row[headers[0]], FillRow<T>(row));
            }
            table = dict;
            mTables.Add(typeof(T), table);
        }
        return (Dictionary<string, T>)table;
    }

    // 找不到时返回 null
    public T GetData<T>(string id) where T : class, new()
    {
        T data;
        GetCsv<T>().TryGetValue(id, out data);
        return data;
    }

    public T GetData<T>(int id) where T : class, new()
    {
        // Ids are looked up as their decimal text, so 40000 matches the cell "40000".
        return GetData<T>(id.ToString());
    }

    /// <summary>
    /// 读取 Resources/Config/表名 的所有行，每行为 列名 → 文本。
    /// </summary>
    public static List<Dictionary<string, string>> ReadRows(string tableName, out string[] headers)
    {
        TextAsset text = Resources.Load<TextAsset>("Config/" + tableName);
        List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
        // The true argument tells the reader that the first record is the header row.
        using (CsvReader csv = new CsvReader(new StringReader(text.text), true))
        {
            headers = csv.GetFieldHeaders();
            while (csv.ReadNextRecord())
            {
                Dictionary<string, string> row = new Dictionary<string, string>();
                for (int i = 0; i < headers.Length; i++)
                {
                    // Cells are stored by header name, so a repeated header keeps the later
                    // column's text.
                    row[headers[i]] = csv[i];
                }
                rows.Add(row);
            }
        }
        return rows;
    }

    public static List<Dictionary<string, string>> ReadRows(string tableName)
    {
        string[] headers;
        return ReadRows(tableName, out headers);
    }

    // 按列名填写行对象的同名公有字段（int/float/string）
    public static T FillRow<T>(Dictionary<string, string> row) where T : new()
    {
        T data = new T();
        foreach (var kv in row)
        {
            // Names must match exactly. Columns with no matching field are ignored, and fields
            // with no column keep their defaults.
            FieldInfo field = typeof(T).GetField(kv.Key, BindingFlags.Public | BindingFlags.Instance);
            if (field != null)
            {
                field.SetValue(data, ParseValue(field.FieldType, kv.Value));
            }
        }
        return data;
    }

    static object ParseValue(Type type, string text)
    {
        if (type == typeof(int))
        {
            // An empty or non-numeric cell in an int or float column makes Parse throw.
            return int.Parse(text);
        }
        if (type == typeof(float))
        {
            // Uses the invariant culture, so a decimal point parses the same in every locale.
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
        // Any other field type gets the raw text.
        return text;
    }
}

/*
 * Reads the StuffExchange rows once, on first use, and returns cells by row index and column name.
 * getFloat parses with the invariant culture, so a decimal point reads the same in every locale.
 */
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 材料配置，第 i 行为物品 50001+i（金币、三种材料）：icon、attackIcon 图标，ratio 每个折合的钻石
/// </summary>
public class StuffExchange
{
    private static StuffExchange mInstance;
    private List<Dictionary<string, string>> mRows;

    public static StuffExchange Instance()
    {
        if (mInstance == null)
        {
            mInstance = new StuffExchange();
            mInstance.mRows = CsvManager.ReadRows("StuffExchange");
        }
        return mInstance;
    }

    public string get(int index, string key)
    {
        return mRows[index][key];
    }

    public float getFloat(int index, string key)
    {
        return float.Parse(mRows[index][key], CultureInfo.InvariantCulture);
    }
}

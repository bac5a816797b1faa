/*
 * Reads the StaminaConfig table once, on first use, keeps only its first row, and returns cells by
 * column name, parsing numbers with the invariant culture.
 */
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 体力配置（一行）：max 体力上限，staminaCount 每次兑换的体力，recover 每点恢复分钟数，
/// buyCount 每点体力的钻石价格，lotteryTime 抽奖冷却分钟数
/// </summary>
public class StaminaConfig
{
    private static StaminaConfig mInstance;
    private Dictionary<string, string> mRow;

    public static StaminaConfig Instance()
    {
        if (mInstance == null)
        {
            mInstance = new StaminaConfig();
            mInstance.mRow = CsvManager.ReadRows("StaminaConfig")[0];
        }
        return mInstance;
    }

    public string get(string key)
    {
        return mRow[key];
    }

    public int getInt(string key)
    {
        // Truncates the parsed float, so "1.5" becomes 1.
        return (int)getFloat(key);
    }

    public float getFloat(string key)
    {
        return float.Parse(mRow[key], CultureInfo.InvariantCulture);
    }
}

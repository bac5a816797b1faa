/*
 * Loads the LotteryConfig rows once, on first use, and reads cells by row index and column name,
 * parsing numbers with the invariant culture. getRandIndex picks a row with a chance proportional
 * to its weight column.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 转盘配置，每行一个扇区：icon、count 基础数量、rewardId 奖励物品、xishu 等级系数、
/// leftAngle/rightAngle 指针角度范围、weight 抽中权重
/// </summary>
public class LotteryConfig
{
    private static LotteryConfig mInstance;
    private List<Dictionary<string, string>> mRows;

    public static LotteryConfig Instance()
    {
        if (mInstance == null)
        {
            mInstance = new LotteryConfig();
            mInstance.mRows = CsvManager.ReadRows("LotteryConfig");
        }
        return mInstance;
    }

    public string get(int index, string key)
    {
        return mRows[index][key];
    }

    public int getInt(int index, string key)
    {
        // Parses the cell as a float and then truncates it, so "2.7" gives 2.
        return (int)getFloat(index, key);
    }

    public float getFloat(int index, string key)
    {
        return float.Parse(mRows[index][key], CultureInfo.InvariantCulture);
    }

    // 按 weight 列随机选一行
    public int getRandIndex()
    {
        int total = 0;
        for (int i = 0; i < mRows.Count; i++)
        {
            total += getInt(i, "weight");
        }
        // The int overload of Random.Range excludes total, so rand lies between 0 and total-1.
        int rand = Random.Range(0, total);
        for (int i = 0; i < mRows.Count; i++)
        {
            // For example, weights 1 and 3: rand 0 picks row 0, and rand 1 to 3 pick row 1.
            rand -= getInt(i, "weight");
            if (rand < 0)
            {
                return i;
            }
        }
        // Reached only when no row was picked, for example when every weight is 0 and rand stays
        // 0.
        return mRows.Count - 1;
    }
}

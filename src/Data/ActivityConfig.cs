/*
 * Loads the ActivityConfig table once, on first use, and answers integer lookups by activity id
 * and level.
 */
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 活动关卡配置，按 (activityId, activityLevel)：stamina 开始扣除的体力，staminaByWin 胜利扣除的体力
/// </summary>
public class ActivityConfig
{
    private static ActivityConfig mInstance;
    private List<Dictionary<string, string>> mRows;

    public static ActivityConfig Instance()
    {
        if (mInstance == null)
        {
            mInstance = new ActivityConfig();
            mInstance.mRows = CsvManager.ReadRows("ActivityConfig");
        }
        return mInstance;
    }

    public int getInt(int activityId, int activityLevel, string key)
    {
        foreach (var row in mRows)
        {
            // Values are compared as text, so a cell written as "01" does not match 1.
            if (row["activityId"] == activityId.ToString() && row["activityLevel"] == activityLevel.ToString())
            {
                // The cell is parsed as a float and then truncated, so "2.7" gives 2. With no
                // matching row the result is 0.
                return (int)float.Parse(row[key], CultureInfo.InvariantCulture);
            }
        }
        return 0;
    }
}

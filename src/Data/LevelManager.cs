/*
 * Works out level progress from PlayerPrefs star records instead of a stored counter. TopLevel
 * walks up from index 0 while a record exists, so curTopLevel and GetNormalAcLevel both depend on
 * GetMaxLevel counting the map table. UnlockCondition adds up stars to the current top level and
 * then checks the military level requirement from the map row.
 */
using UnityEngine;

/// <summary>
/// 关卡进度。关卡序号从0开始；进度不另存，由 BattleResult 胜利时写入的星级记录推出
/// （普通关键为序号，困难关键为 2000+序号，未通过为无记录）。
/// </summary>
public class LevelManager : ToolSingleton<LevelManager>
{
    // 当前选择的关卡
    public int curLevel;

    // 当前模式下已开放的最高关卡
    public int curTopLevel
    {
        // The mode picks the key base: normal records use the index itself and hard records use
        // 2000 plus the index.
        get { return TopLevel(UILevelWindow.IsGeneral() ? 0 : 2000); }
    }

    // 普通模式下已开放的最高关卡
    public int GetNormalAcLevel()
    {
        return TopLevel(0);
    }

    // 最后一关的序号
    public int GetMaxLevel()
    {
        int count = 0;
        foreach (var kv in CsvManager.Instance.GetCsv<TemplateCastleMap>())
        {
            // Only rows keyed below 2000 (normal levels) are counted. For example, keys 1000 to
            // 1009 give 10 rows and a last index of 9; an empty table gives -1.
            if (int.Parse(kv.Key) < 2000)
            {
                count++;
            }
        }
        return count - 1;
    }

    // 胜利：星级记录已写入，下一关随之开放
    public void PassLevel()
    {
    }

    // 关卡的星星和兵种等级要求是否达到（同 UILevelLock 的判断）
    public bool UnlockCondition(int configLevel)
    {
        TemplateCastleMap template = CsvManager.Instance.GetData<TemplateCastleMap>(configLevel);
        if (template.TotalStar != string.Empty)
        {
            int starCount = 0;
            // Reads keys 0 to curTopLevel inclusive, with no 2000 base. A missing record adds 0
            // stars.
            for (int i = 0; i <= curTopLevel; i++)
            {
                starCount += PlayerPrefs.GetInt(i.ToString(), 0);
            }
            if (starCount < int.Parse(template.TotalStar))
            {
                return false;
            }
        }
        if (template.RequirMilitaryNeed != string.Empty)
        {
            string[] militaryNeed = template.RequirMilitaryNeed.Split(';');
            // militaryNeed[0] is the military id. Its level key defaults to 1 when the military
            // has never been upgraded.
            if (PlayerPrefs.GetInt(militaryNeed[0] + "level", 1) < int.Parse(militaryNeed[1]))
            {
                return false;
            }
        }
        return true;
    }

    // 从第0关起连续有星级记录的关卡数，不超过最后一关
    private int TopLevel(int keyBase)
    {
        int level = 0;
        int max = GetMaxLevel();
        // The default -1 separates "no record" from a 0-star record. The loop stops at max, so
        // records for 0, 1 and 2 with none for 3 give 3, and the result never passes the last
        // index.
        while (level < max && PlayerPrefs.GetInt((keyBase + level).ToString(), -1) >= 0)
        {
            level++;
        }
        return level;
    }
}

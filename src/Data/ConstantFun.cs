/*
 * Classifies item ids and maps them to names and icons. Missiles and props are recognised by
 * whether their table has the id, and attack and defense units by the id's leading digits. It also
 * checks saved levels, money and materials to tell whether any unit can be upgraded.
 */
using UnityEngine;

/// <summary>
/// 物品id的分类与名称、图标
/// </summary>
public static class ConstantFun
{
    public static bool IsMissile(int id)
    {
        // The first call loads the missile table.
        return CsvManager.Instance.GetData<TemplateMissile>(id) != null;
    }

    public static bool IsProp(int id)
    {
        return CsvDoubleKeyManager.Instance.GetDataByType<EffectProp>(id) != null;
    }

    // 进攻兵种 1001xxxx
    public static bool IsMilitary(int id)
    {
        // Integer division drops the last four digits: 10010003 / 10000 = 1001.
        return id / 10000 == 1001;
    }

    // 防守兵种（城堡一方，含首领）1002xxxx
    public static bool IsDefenseMilitary(int id)
    {
        return id / 10000 == 1002;
    }

    public static string GetItemIcon(int id)
    {
        // The material range check comes first, so it wins over the missile lookup for ids inside
        // that range.
        if (id >= (int)PlayerPrefsKeys.MONEY_KEY && id <= (int)PlayerPrefsKeys.STRONG_MEDICINE)
        {
            return StuffExchange.Instance().get(id - 50001, "icon");
        }
        if (IsMissile(id))
        {
            return CsvManager.Instance.GetData<TemplateMissile>(id).aIcon;
        }
        switch (id)
        {
            case 50000: return "icon_13";
            case (int)InventoryID.IID_CostItem_Crystal: return "icon_tili";
        }
        // Unknown ids fall back to their own text.
        return id.ToString();
    }

    public static string GetItemName(int id)
    {
        switch (id)
        {
            case (int)PlayerPrefsKeys.WATER_BOX: return "水箱";
            case (int)PlayerPrefsKeys.SHIELD: return "盾牌";
            case (int)PlayerPrefsKeys.STRONG_MEDICINE: return "强效药";
            case (int)InventoryID.IID_CostItem_Crystal: return "体力";
            case 40000: return "炸弹";
            case 40001: return "冰弹";
        }
        return id.ToString();
    }

    // 是否有已解锁的兵种，其下一级所需的金币和材料都已足够
    public static bool CanUpgradeMilitary()
    {
        for (int id = 10010001; id <= 10010008; id++)
        {
            // The level count is the number of rows for the id.
            int maxLv = CsvDoubleKeyManager.Instance.GetDataByType<TemplateMilitary>(id).Count;
            int level = PlayerPrefs.GetInt(id + "level", 1);
            if (level >= maxLv)
            {
                continue;
            }
            TemplateMilitary data = CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(id, level + 1);
            // Example: normal level 4 gives 5, so a next level with unlockNeedLv 6 is skipped.
            if (LevelManager.Instance.GetNormalAcLevel() + 1 < data.unlockNeedLv)
            {
                continue;
            }
            // Both the money and the material count must cover the next level's cost.
            if (PlayerPrefs.GetInt(((int)PlayerPrefsKeys.MONEY_KEY).ToString(), 0) >= data.luoCaoCnt && PlayerPrefs.GetInt(data.stuffId.ToString(), 0) >= data.stuffNum)
            {
                return true;
            }
        }
        return false;
    }

    // 配置文字中的 "\n" 换成换行
    public static string SplitLine(string text)
    {
        // Replaces the two characters backslash and n as they are written in config text.
        return text.Replace("\\n", "\n");
    }
}

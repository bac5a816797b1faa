/*
 * Holds one battle's stock of attack units, bombs and props, and spends it. The constructor fills
 * three count dictionaries from the config tables. CountDict sends an id to the right dictionary.
 * CanUseInventory decides whether one item can be spent. UseInventory then spends it: it updates
 * free counts, paid PlayerPrefs stock or money, per-battle use counts and prop cooldowns, then
 * raises the model event. CanUseInventory is meant to be called first, because UseInventory does
 * not check again.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.MVC;

/// <summary>
/// 本场战斗的背包。单位：每种可出战的数量取它的等级 PlayerPrefs["<id>level"]（默认 1）。
/// 炸弹：_missileCount 是本关送的免费数量，花钱买的存在 PlayerPrefs["<id>"]，先用免费的。
/// 道具：PlayerPrefs["<id>"] 是道具等级（不是数量）；_propCount 是本关送的免费次数，用完后每次按
/// 该等级 EffectProp 的 cPrice（按已用次数取价）扣金币 50001，每次使用后冷却 nCdTime 秒。
/// 使用时发 UseInventory(id, 剩余数量) 或 UseMissile(id, 剩余数量, 是否免费数量)。
/// </summary>
public class ModelInventory : Model
{
    /// <summary>
    /// Keyed by attack-unit id. The starting value is the unit's saved level, read once at
    /// construction, and it only goes down during the battle.
    /// </summary>
    public Dictionary<int, int> _militaryCount = new Dictionary<int, int>();
    public Dictionary<int, int> _missileCount = new Dictionary<int, int>();
    public Dictionary<int, int> _propCount = new Dictionary<int, int>();
    public int useInventoryNum;         // 开战时选中单位的总数
    public BombGift bombGift = new BombGift();
    public int deadCount;               // 本场死亡的单位数

    /// <summary>
    /// Uses per id in this battle only. It picks the prop price tier, and every UseInventory call
    /// bumps it.
    /// </summary>
    Dictionary<int, int> useCounts = new Dictionary<int, int>();
    /// <summary>
    /// Absolute Time.time at which each prop's cooldown ends. Ids that were never used have no
    /// entry.
    /// </summary>
    Dictionary<int, float> cdEndTimes = new Dictionary<int, float>();

    public ModelInventory()
    {
        foreach (var item in CsvDoubleKeyManager.Instance.GetCsv<TemplateMilitary>())
        {
            if (ConstantFun.IsMilitary(item.Key))
            {
                _militaryCount.Add(item.Key, GetLevel(item.Key));
            }
        }
        foreach (var item in CsvManager.Instance.GetCsv<TemplateMissile>())
        {
            _missileCount.Add(int.Parse(item.Value.nId), 0);
        }
        foreach (var item in CsvDoubleKeyManager.Instance.GetCsv<EffectProp>())
        {
            _propCount.Add(item.Key, 0);
        }
    }

    static int GetLevel(int militaryId)
    {
        return PlayerPrefs.GetInt(militaryId + "level", 1);
    }

    /// <summary>
    /// The missile and prop checks look the id up in their tables, so any id found in neither,
    /// unknown ones included, falls to the unit dictionary.
    /// </summary>
    Dictionary<int, int> CountDict(int id)
    {
        if (ConstantFun.IsMissile(id))
        {
            return _missileCount;
        }
        if (ConstantFun.IsProp(id))
        {
            return _propCount;
        }
        return _militaryCount;
    }

    public int GetCount(int id)
    {
        int count;
        // An id missing from the dictionary gives 0 through TryGetValue's default.
        CountDict(id).TryGetValue(id, out count);
        return count;
    }

    public int GetUseCount(int id)
    {
        int count;
        useCounts.TryGetValue(id, out count);
        return count;
    }

    public float GetCDTime(int id)
    {
        float endTime;
        // Example: a prop with nCdTime 5 used at Time.time 12 stores 17. At 15 this returns 2, and
        // from 17 on it returns 0.
        if (!cdEndTimes.TryGetValue(id, out endTime) || endTime <= Time.time)
        {
            return 0;
        }
        return endTime - Time.time;
    }

    /// <summary>
    /// 道具下一次购买的价格；不能买时返回 -1。
    /// </summary>
    int GetPropPrice(int id)
    {
        // The price row is the one for the prop's current level, which is stored under the bare id
        // (default 1).
        EffectProp prop = CsvDoubleKeyManager.Instance.GetData<EffectProp>(id, PlayerPrefs.GetInt(id.ToString(), 1));
        if (prop.cPrice.Equals(string.Empty) || prop.cPrice.Equals("0"))
        {
            return -1;
        }
        string[] costs = prop.cPrice.Split(';');
        // The index is clamped to the last entry. With cPrice "10;20;40", uses 0 and 1 cost 10 and
        // 20, and every later use costs 40.
        return int.Parse(costs[Mathf.Min(GetUseCount(id), costs.Length - 1)]);
    }

    public bool CanUseInventory(int id)
    {
        if (ConstantFun.IsMissile(id))
        {
            // Either the free battle count or the paid stock saved in PlayerPrefs is enough.
            return GetCount(id) > 0 || PlayerPrefs.GetInt(id.ToString(), 0) > 0;
        }
        if (ConstantFun.IsProp(id))
        {
            if (GetCDTime(id) > 0)
            {
                return false;
            }
            int price = GetPropPrice(id);
            // A price of -1 means the prop cannot be bought, so only free uses remain.
            return GetCount(id) > 0 || (price >= 0 && PlayerPrefs.GetInt(((int)PlayerPrefsKeys.MONEY_KEY).ToString(), 0) >= price);
        }
        return GetCount(id) > 0;
    }

    /// <summary>
    /// 用掉一个（调用前先 CanUseInventory）。
    /// </summary>
    public void UseInventory(int id)
    {
        Dictionary<int, int> counts = CountDict(id);
        int count = GetCount(id);
        if (ConstantFun.IsMissile(id))
        {
            // The id+"use" key keeps a running total across battles, separate from useCounts.
            PlayerPrefs.SetInt(id + "use", PlayerPrefs.GetInt(id + "use", 0) + 1);
            useCounts[id] = GetUseCount(id) + 1;
            if (count > 0)
            {
                counts[id] = count - 1;
                RaiseEvent(InventoryEvents.UseMissile, id, count - 1, true);
            }
            else
            {
                // Paid stock: the event reports the decremented PlayerPrefs value, with false
                // marking it as not free.
                int payCount = PlayerPrefs.GetInt(id.ToString(), 0) - 1;
                PlayerPrefs.SetInt(id.ToString(), payCount);
                RaiseEvent(InventoryEvents.UseMissile, id, payCount, false);
            }
            return;
        }
        if (ConstantFun.IsProp(id))
        {
            if (count > 0)
            {
                count--;
                counts[id] = count;
            }
            else
            {
                // The price is read before useCounts is bumped below, so this use is charged at
                // the tier for the uses made so far.
                PlayerPrefs.SetInt(((int)PlayerPrefsKeys.MONEY_KEY).ToString(), PlayerPrefs.GetInt(((int)PlayerPrefsKeys.MONEY_KEY).ToString(), 0) - GetPropPrice(id));
                NotifyManager.RaiseEvent(EventTypes.GoldUpdate);
            }
            useCounts[id] = GetUseCount(id) + 1;
            EffectProp prop = CsvDoubleKeyManager.Instance.GetData<EffectProp>(id, PlayerPrefs.GetInt(id.ToString(), 1));
            cdEndTimes[id] = Time.time + prop.nCdTime;
            // For a paid use, count stays 0, so the event reports the free uses left, not the
            // money.
            RaiseEvent(InventoryEvents.UseInventory, id, count);
            return;
        }
        useCounts[id] = GetUseCount(id) + 1;
        // Units are spent only from their battle count; they have no paid path.
        counts[id] = count - 1;
        RaiseEvent(InventoryEvents.UseInventory, id, count - 1);
    }

    public bool IsShowPropList()
    {
        // True whenever the prop table has any row, since the constructor adds one entry per prop
        // id.
        return _propCount.Count > 0;
    }

    public string GetIcon(int id)
    {
        // Icon and description come from the row for the unit's saved level, so they change after
        // an upgrade.
        return CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(id, GetLevel(id)).Icon;
    }

    public string GetDiscription(int id)
    {
        return CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(id, GetLevel(id)).description;
    }
}

/// <summary>
/// 炸弹礼包开关：isOpen 为 0 时不弹炸弹礼包、也不数死亡。
/// </summary>
public class BombGift
{
    public int isOpen = 1;
}

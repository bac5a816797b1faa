/*
 * Adds battle rewards together and saves them. Each GetStarReward step, and each GetWinReward
 * call, folds one VictoryReward into the running victoryReward total. For diamonds, items and
 * materials, it also adds the same amount to the PlayerPrefs counter keyed by the id. Gold is only
 * summed into the total.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 胜负与奖励。IsSuccess 由战斗结束时设置；starReward（每颗星）和 winReward（首次通关）由建关卡的代码填写。
/// GetStarReward / GetWinReward 把奖励加进 victoryReward，并存下钻石、物品和材料；金币由 BattleResult 自己存。
/// </summary>
public class ModelVictory
{
    public bool IsSuccess;
    public VictoryReward starReward = new VictoryReward();
    public VictoryReward winReward = new VictoryReward();
    public VictoryReward victoryReward = new VictoryReward();

    /// <summary>
    /// 失败过的关卡显示攻略按钮（失败次数由 BattleResult 记在 "LevelFail"+关卡号）。
    /// </summary>
    public bool IsStrategy()
    {
        // The key uses curLevel + 1, and any stored count above 0 shows the button.
        return PlayerPrefs.GetInt("LevelFail" + (LevelManager.Instance.curLevel + 1).ToString(), 0) > 0;
    }

    /// <summary>
    /// 第 fromStar+1 到 toStar 颗星的奖励。
    /// </summary>
    public void GetStarReward(int fromStar, int toStar)
    {
        // Adds starReward once per star: fromStar 1 and toStar 3 add it twice, and toStar <=
        // fromStar adds nothing.
        for (int i = fromStar; i < toStar; i++)
        {
            AddReward(starReward);
        }
    }

    public void GetWinReward()
    {
        AddReward(winReward);
    }

    void AddReward(VictoryReward reward)
    {
        victoryReward.reGold += reward.reGold;
        if (reward.reCoin > 0)
        {
            victoryReward.reCoin += reward.reCoin;
            AddPrefs(50000, reward.reCoin);
            // The event carries the amount added and the diamond id.
            NotifyManager.RaiseEvent(EventTypes.DiamondChange, reward.reCoin, true, 50000, reward.reCoin);
        }
        foreach (var item in reward.rewarDict)
        {
            AddCount(victoryReward.rewarDict, item.Key, item.Value);
            AddPrefs(item.Key, item.Value);
        }
        foreach (var item in reward.stuff)
        {
            AddCount(victoryReward.stuff, item.Key, item.Value);
            AddPrefs(item.Key, item.Value);
        }
    }

    static void AddCount(Dictionary<int, int> dict, int id, int count)
    {
        int old;
        dict.TryGetValue(id, out old);
        // A missing id starts from 0, so repeated rewards accumulate.
        dict[id] = old + count;
    }

    static void AddPrefs(int id, int count)
    {
        // Counters are keyed by the id as text, the same keys the inventory reads for bomb stock.
        PlayerPrefs.SetInt(id.ToString(), PlayerPrefs.GetInt(id.ToString(), 0) + count);
    }
}

/// <summary>
/// 一份奖励：reCoin 钻石(50000)，reGold 金币(50001)，rewarDict 物品 id→数量（炸弹等），stuff 材料 id→数量(50002..)。
/// </summary>
public class VictoryReward
{
    public int reCoin;
    public int reGold;
    public Dictionary<int, int> rewarDict = new Dictionary<int, int>();
    public Dictionary<int, int> stuff = new Dictionary<int, int>();
}

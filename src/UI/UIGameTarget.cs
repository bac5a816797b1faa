/*
 * Tracks the three battle targets and shows deaths and elapsed seconds on labels. The targets are
 * winning, dying no more than maxDeadCount times and finishing within maxTime. Init resets the
 * counters and BeginTimer starts the clock. GetTargetFinishCount stops the clock and scores the
 * stars.
 */
using UnityEngine;
using Core.MVC;

/// <summary>
/// 战斗目标面板：三个目标——胜利、阵亡不超过 maxDeadCount 个、maxTime 秒内结束；
/// GetTargetFinishCount 返回完成的目标数（即星数）。
/// </summary>
public class UIGameTarget : MonoBehaviour
{
    public int maxDeadCount = 3;
    public float maxTime = 180f;

    UILabel deadLabel;
    UILabel timeLabel;
    int deadCount;
    float time;
    bool timing;

    public void Init(Model model)
    {
        deadLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Target2/Label");
        timeLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Target3/Label");
        GameUtility.FindDeepChild<UILabel>(gameObject, "Target1/Label").text = "胜利";
        deadCount = 0;
        time = 0;
        timing = false;
        ShowCount();
    }

    /// <summary>
    /// 战斗开始计时
    /// </summary>
    public void BeginTimer()
    {
        timing = true;
    }

    /// <summary>
    /// 一个兵阵亡
    /// </summary>
    public void UpdateUnitLifeCount(string unitId)
    {
        // Every call counts one death; the unitId argument is not looked at.
        deadCount++;
        ShowCount();
    }

    public int GetTargetFinishCount()
    {
        timing = false;
        if (!ModelBattlefield.Instance.modelVictory.IsSuccess)
        {
            return 0;
        }
        // Winning alone gives 1 star. E.g. 2 deaths against maxDeadCount 3 adds one, but 200 s
        // against maxTime 180 does not, so the result is 2.
        int count = 1;
        if (deadCount <= maxDeadCount)
        {
            count++;
        }
        if (time <= maxTime)
        {
            count++;
        }
        return count;
    }

    void Update()
    {
        // 战斗结束（不再是 GS_Game_Play）时停表
        if (timing && ManagerGameState.Instance.CurState == GameState.GS_Game_Play)
        {
            time += Time.deltaTime;
            ShowCount();
        }
    }

    void ShowCount()
    {
        deadLabel.text = string.Format("阵亡 {0}/{1}", deadCount, maxDeadCount);
        // Both values are cast to int, so 59.9 seconds shows as 59.
        timeLabel.text = string.Format("时间 {0}/{1}", (int)time, (int)maxTime);
    }
}

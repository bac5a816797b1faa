/*
 * A lottery slot that finds its icon and count labels by path, then shows the base count scaled by
 * the current level.
 */
using UnityEngine;

/// <summary>
/// 抽奖转盘的一格：图标和奖励数量，数量随关卡增长：count * (关卡+1)^xishu。
/// </summary>
public class LotteryItem : MonoBehaviour
{
    UISprite icon;
    UILabel countLabel;
    int count;
    float xishu;

    /// <summary>
    /// Must run before Init, which uses the components found here.
    /// </summary>
    public void OnAwakeInit()
    {
        icon = GameUtility.FindDeepChild<UISprite>(gameObject, "icon");
        countLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "count");
    }

    public void Init(string iconName, int count, float xishu)
    {
        icon.spriteName = iconName;
        this.count = count;
        this.xishu = xishu;
        UpdateCount();
    }

    public void UpdateCount()
    {
        // For example, count 10 and xishu 0.5 at level index 3 give 10 * 4^0.5 = 20. The value is
        // truncated for display.
        float value = count * Mathf.Pow(LevelManager.Instance.curLevel + 1, xishu);
        countLabel.text = ((int)value).ToString();
    }
}

/*
 * Sets a reward slot's sprite and count label. Both components are assigned from outside, not
 * found by code.
 */
using UnityEngine;

/// <summary>
/// 奖励物品：图标和数量。
/// </summary>
public class RewardItem : MonoBehaviour
{
    public UISprite icon;
    public UILabel lblCount;

    public void Init(string iconName, int num)
    {
        icon.spriteName = iconName;
        lblCount.text = num.ToString();
    }
}

/*
 * A prop slot built on AttackItem. Init hides the price and cooldown labels, SetGold shows a
 * price, and CoolingSet counts m_coolingRest down on each call, showing whole seconds left.
 */
using UnityEngine;

/// <summary>
/// 道具格子：用完后显示下次使用的金币价格，冷却中显示剩余秒数。
/// </summary>
public class EffectPropItem : AttackItem
{
    public UILabel lblGold;
    public UILabel lblCD;

    public void Init(int id, int count, string icon)
    {
        Init(id, count, icon, false);
        lblGold.gameObject.SetActive(false);
        lblCD.gameObject.SetActive(false);
    }

    public void SetGold(int gold)
    {
        lblGold.gameObject.SetActive(true);
        lblGold.text = gold.ToString();
    }

    public override void CoolingSet()
    {
        if (m_coolingRest <= 0)
        {
            return;
        }
        m_coolingRest -= Time.deltaTime;
        // The label hides once the rest reaches zero. For example, 0.4 seconds left shows 1.
        lblCD.gameObject.SetActive(m_coolingRest > 0);
        lblCD.text = Mathf.CeilToInt(m_coolingRest).ToString();
    }
}

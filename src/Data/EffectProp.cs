/// <summary>
/// 道具表，双键：道具id × 等级（1..N，行数即最高等级）
/// </summary>
public class EffectProp
{
    public enum PropColumn
    {
        level = 1,
    }

    public string aIcon;
    // 每次购买的价格 "10;20;30"，空或 "0" 为不可购买
    public string cPrice;
    public string Des_Name;
    // 升到下一级的材料 "物品id;数量;物品id;数量"
    public string Des_Stuff;
    public string Des_BaseInfo;
    public string EffectDescription;
    public string Des_NextAdd;
    public int nCdTime;
    // 效果百分比：治疗恢复的生命、狂暴提高的攻击
    public int nValue;
}

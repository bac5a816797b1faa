/// <summary>
/// 成就表，双键：页签(1..3) × 成就id
/// </summary>
public class TemplateAchievement
{
    public int ID;
    public string Describe;
    // "条件;参数1;参数2"，条件见 AchCondition
    public string Condition;
    // "条件;参数1"，同一条件与参数的成就排成一串
    public string targetCondition;
    // 奖励 "x;物品id;数量"，每三项一个
    public string GetMsg;
    public int RewDiamond;
}

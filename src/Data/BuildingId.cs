/// <summary>
/// 出战兵种数量的分界（与关卡序号比较）：从 BID_Production_Begin 起需两个，从 BID_Defend_End 起需三个
/// </summary>
public enum BuildingId
{
    BID_Production_Begin = 2,
    BID_Defend_End = 5,
}

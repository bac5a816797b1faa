/// <summary>
/// 关卡表，键为关卡配置id：普通 1000+关卡序号，困难 2000+关卡序号
/// </summary>
public class TemplateCastleMap
{
    // 开始时扣除的体力
    public int Consume;
    // 另需持有的体力，胜利后扣除（nCrystal）
    public int AddConsume;
    public int nCrystal;
    // 倒计时秒数，0 为不限时
    public int Countdown;
    public int RoomGroupId;
    // 解锁所需星星数，空为无要求
    public string TotalStar;
    // 解锁所需 "兵种id;等级"，空为无要求
    public string RequirMilitaryNeed;
    // 胜利奖励：每颗星的金币；首次通关的钻石、物品 "id;数量"、材料 "id;数量"
    public int StarGold;
    public int WinDiamond;
    public string WinItem;
    public string WinStuff;
}

/// <summary>
/// 兵种表，双键：兵种id × 等级（1..N，行数即最高等级）
/// </summary>
public class TemplateMilitary
{
    public enum MilitaryColumn
    {
        level = 1,
    }

    public string MilitaryName;
    public string description;
    public int health;
    public int attack;
    /// <summary>
    /// Each level row carries its own health, attack and defence, so the stats change per level.
    /// </summary>
    public int defence;
    public string Icon;
    // 解锁所需的普通关卡（从1开始）
    public int unlockNeedLv;
    // 升到本级所需材料id、数量、金币和补足用的钻石
    public int stuffId;
    public int stuffNum;
    public int luoCaoCnt;
    public int diamondPrice;
    // 首领血条：耐久与头像
    public int Durable;
    public string WalkSpeed;
}

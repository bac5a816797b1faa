/// <summary>
/// 礼包内容，双键：礼包类型（2 为4元礼包，3 为15元礼包）× 序号
/// </summary>
public class FirstRechargeConfig
{
    public string nItemID;
    public int nReward;
    // 显示用数量
    public string Text;
    public string icon;
    // 图标
    public string Icon;
}

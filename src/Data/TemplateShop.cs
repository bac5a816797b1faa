/// <summary>
/// 商店页签（键为物品id：40000 炸弹、40001 冰弹、50000 钻石、50005 礼包）
/// </summary>
public class TemplateShop
{
    public string id;
    public string icon01;
    // "数量;价格;数量;价格..."，礼包页为 "礼包类型;价格"
    public string item;
    public int moneytype;
    // 说明文字
    public string num;
    // 每个商品的特权文字，"1" 为不显示
    public string tequan;
    // 炸弹的提示文字
    public string note;
    public string discount;
}

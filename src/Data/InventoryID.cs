/// <summary>
/// 物品id（即 PlayerPrefs 的键）：金币 50001，水晶即体力 55001
/// </summary>
public enum InventoryID
{
    IID_CostItem_Gold = 50001,
    IID_CostItem_Crystal = 55001,
}

/// <summary>
/// 记录进行中的购买。物品只由 Msg.OrderManager 发放一次，这里结束购买时不再发放。
/// </summary>
public class BuyManager : ToolSingleton<BuyManager>
{
    private int mRmb;
    private int mAmount;
    private int mItemId;

    public void StartBuy(int rmb, int amount, int itemId)
    {
        // Only one purchase is held; a second StartBuy overwrites the first.
        mRmb = rmb;
        mAmount = amount;
        mItemId = itemId;
    }

    public void OnCallBack(string result)
    {
        // Clears all three fields whatever the result text says.
        mRmb = 0;
        mAmount = 0;
        mItemId = 0;
    }
}

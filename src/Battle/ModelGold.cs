using Core.MVC;

/// <summary>
/// 本场战斗收集的金币；敌人偷走的金币用 RobGold 扣掉。
/// </summary>
public class ModelGold : Model
{
    public int curGoldNum;

    public void RobGold(int value)
    {
        curGoldNum -= value;
        if (curGoldNum < 0)
        {
            curGoldNum = 0;
        }
    }
}

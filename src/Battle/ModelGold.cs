using Core.MVC;

/// <summary>
/// 本场战斗收集的金币；摧毁建筑抢到的金币用 RobGold 加上（SpoilsChange 事件），并以 SourceTypes.Gold 报出新数量。
/// </summary>
public class ModelGold : Model
{
    public int curGoldNum;

    public void RobGold(int value)
    {
        curGoldNum += value;
        RaiseEvent(SourceTypes.Gold, curGoldNum);
    }
}

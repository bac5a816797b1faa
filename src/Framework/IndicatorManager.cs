/// <summary>
/// 记住当前选中的塔
/// </summary>
public static class IndicatorManager
{
    static ViewBlock selectedTower;

    public static void SelectTower(ViewBlock tower)
    {
        selectedTower = tower;
    }

    public static void ClearSelectedTower()
    {
        selectedTower = null;
    }
}

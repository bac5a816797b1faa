/// <summary>
/// 选中塔的指示：指示圈是美术，这里没有要显示或记住的东西
/// </summary>
public static class IndicatorManager
{
    /// <summary>
    /// Both methods are empty, so calling them changes nothing.
    /// </summary>
    public static void SelectTower(ViewBlock tower)
    {
    }

    public static void ClearSelectedTower()
    {
    }
}

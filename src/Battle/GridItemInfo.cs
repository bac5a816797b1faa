using Core.MVC;

/// <summary>
/// 网格里的一项：block 是占这一格的建筑模型（一座建筑占几格就出现在几格里，用同一个 GridItemInfo）。
/// </summary>
public class GridItemInfo
{
    public Model block;
}

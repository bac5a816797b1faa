using System.Collections.Generic;

/// <summary>
/// 一个 1x1 的格子：x、y 是格子坐标，items 是压在这格上的建筑。
/// </summary>
public class SingleGridInfo
{
    public int x;
    public int y;
    public List<GridItemInfo> items = new List<GridItemInfo>();
}

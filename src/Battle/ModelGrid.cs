/*
 * Maps integer cells to the blocks on them. AddBlock lists one shared GridItemInfo in every cell a
 * block covers. RemoveBlock takes it out of all cells but keeps the cells. The two queries scan
 * every stored cell by its centre.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战场网格，格子边长 1，格子 (x, y) 盖住 [x, x+1) x [y, y+1)。只有放过建筑的格子才有 SingleGridInfo，
/// 所以 GetGridInfoByPos 在地图外（和从没放过建筑的地方）返回 null。
/// </summary>
public class ModelGrid
{
    Dictionary<long, SingleGridInfo> grids = new Dictionary<long, SingleGridInfo>();

    static long Key(int x, int y)
    {
        // x goes in the high 32 bits and y in the low 32, cast to uint so a negative y can't
        // overwrite x. For example (1, -1) gives 0x1FFFFFFFF.
        return ((long)x << 32) | (uint)y;
    }

    /// <summary>
    /// 把建筑放进左下角在 pos、宽 width 高 height 的格子里。
    /// </summary>
    public void AddBlock(ModelBlock block, Vector3 pos, int width, int height)
    {
        GridItemInfo info = new GridItemInfo { block = block };
        // Floor maps 2.7 to cell 2 and -0.5 to cell -1.
        int x0 = Mathf.FloorToInt(pos.x);
        int y0 = Mathf.FloorToInt(pos.y);
        for (int x = x0; x < x0 + width; x++)
        {
            for (int y = y0; y < y0 + height; y++)
            {
                SingleGridInfo grid;
                if (!grids.TryGetValue(Key(x, y), out grid))
                {
                    grid = new SingleGridInfo { x = x, y = y };
                    grids.Add(Key(x, y), grid);
                }
                grid.items.Add(info);
            }
        }
    }

    public void RemoveBlock(ModelBlock block)
    {
        foreach (var grid in grids.Values)
        {
            // Emptied cells stay in the dictionary, so GetGridInfoByPos can return a cell with no
            // items.
            grid.items.RemoveAll(info => info.block == block);
        }
    }

    public SingleGridInfo GetGridInfoByPos(Vector3 pos)
    {
        SingleGridInfo grid;
        grids.TryGetValue(Key(Mathf.FloorToInt(pos.x), Mathf.FloorToInt(pos.y)), out grid);
        return grid;
    }

    /// <summary>
    /// 中心到 center 的距离不超过 radius 的非空格子。
    /// </summary>
    public List<SingleGridInfo> GetNonemptyGridAround(Vector3 center, float radius)
    {
        List<SingleGridInfo> list = new List<SingleGridInfo>();
        foreach (var grid in grids.Values)
        {
            float dx = grid.x + 0.5f - center.x;
            float dy = grid.y + 0.5f - center.y;
            // The test uses <=, so for radius 1 around cell (0, 0)'s centre, the four side
            // neighbours count.
            if (grid.items.Count > 0 && dx * dx + dy * dy <= radius * radius)
            {
                list.Add(grid);
            }
        }
        return list;
    }

    /// <summary>
    /// 中心落在以 center 为中心、半宽 halfWidth、半高 halfHeight 的矩形里的非空格子。
    /// </summary>
    public List<SingleGridInfo> GetNonemptyGrid(Vector3 center, float halfWidth, float halfHeight)
    {
        List<SingleGridInfo> list = new List<SingleGridInfo>();
        foreach (var grid in grids.Values)
        {
            if (grid.items.Count > 0 && Mathf.Abs(grid.x + 0.5f - center.x) <= halfWidth
                && Mathf.Abs(grid.y + 0.5f - center.y) <= halfHeight)
            {
                list.Add(grid);
            }
        }
        return list;
    }

    public bool IsNonemptyGridAround(Vector3 pos, float radius)
    {
        return GetNonemptyGridAround(pos, radius).Count > 0;
    }
}

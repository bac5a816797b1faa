/*
 * Deals a punch's damage to every block in a 3 by 2 patch of grid cells around the hit point,
 * hitting each block once.
 */
using UnityEngine;
using Core.MVC;
using System.Collections.Generic;

public class CtrUnitPunchAttack : Controller
{
    public CtrUnitPunchAttack()
    {
    }
    private void UnitPunchAttackHandle(params object[] param)
    {
        Vector3 pos = (Vector3)param[0];
        int damage = (int)param[1];
        List<SingleGridInfo> gridList = new List<SingleGridInfo>();
        // Offsets x by -1, 0 and 1 and y by 0 and 1, giving six points from pos up to one unit
        // above it; points outside the grid return null and are dropped.
        for (int i = -1; i < 2; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                Vector3 newPos = pos;
                newPos.x += i;
                newPos.y += j;
                SingleGridInfo gridInfo = ModelBattlefield.Instance.modelGrid.GetGridInfoByPos(newPos);
                if (gridInfo != null)
                {
                    gridList.Add(gridInfo);
                }
            }
        }
        if (gridList.Count != 0)
        {
            // Keyed by GridItemInfo so that a block covering several of the six cells takes the
            // damage once rather than once per cell.
            Dictionary<GridItemInfo, int> blockDic = new Dictionary<GridItemInfo, int>();
            gridList.ApplyAllItem(gridItem =>
            {
                gridItem.items.ApplyAllItem(info =>
                {
                    if (!blockDic.ContainsKey(info))
                    {
                        blockDic.Add(info, damage);
                    }
                });
            });
            blockDic.ApplyAllItem(x => (x.Key.block as ModelBlock).GetAttack(x.Value));
        }
    }

    public override void RegistEventHandle()
    {
        AddEventHandler(EventTypes.UnitPunchAttack, UnitPunchAttackHandle);
    }
}

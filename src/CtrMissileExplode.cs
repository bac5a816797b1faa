/*
 * Applies a missile's explosion to units and grid blocks when a MissileExplode event arrives. The
 * handler first tells modelMilitary that a missile exploded. It then picks the blast shape from
 * the missile's radius and hits the units found by a physics overlap or by raycasts. Last, it hits
 * the blocks stored in the non-empty grid cells the blast covers. Attack missiles deal damage, and
 * frozen missiles stop units or freeze blocks for frozenTime.
 */
using UnityEngine;
using Core.MVC;
using System.Collections.Generic;

public class CtrMissileExplode : Controller
{
    public CtrMissileExplode()
    {
    }
    /// <summary>
    /// Expects param[0] to be the boxed Vector3 blast point and param[1] the ModelMissile; a
    /// different type in either slot makes the cast throw.
    /// </summary>
    private void MissileExplodeHandle(params object[] param)
    {
        ModelBattlefield.Instance.modelMilitary.MissileExplode();
        Vector3 explodePos = (Vector3)param[0];
        ModelMissile modelMissile = (ModelMissile)param[1];
        ModelGrid gridModel = ModelBattlefield.Instance.modelGrid;
        List<SingleGridInfo> gridList = new List<SingleGridInfo>();
        // A positive radius gives a round blast of that radius; otherwise the blast is the rectangle
        // given by halfWidth and halfHeight.
        if (modelMissile.radius > 0)
        {
            gridList = gridModel.GetNonemptyGridAround(explodePos, modelMissile.radius);
            // The mask 2048 is bit 11, so only colliders on layer 11 are returned by the sphere
            // test.
            Collider[] cs = Physics.OverlapSphere(explodePos, modelMissile.radius, 2048);
            foreach (var item in cs)
            {
                // Colliders whose view model is not a ModelUnit are skipped, so other objects
                // sharing the layer take no effect.
                ModelUnit unitModel = item.gameObject.GetComponent<View>().MyModel as ModelUnit;
                if (unitModel == null)
                {
                    continue;
                }
                if (modelMissile.missileType == ModelMissile.MissileType.MT_Attack)
                {
                    ModelBattlefield.Instance.modelMilitary.UnitGetAttack(unitModel, modelMissile.damage);
                    // Only defence units have their HP bar redrawn here, and id must parse as an
                    // int or int.Parse throws.
                    if (ConstantFun.IsDefenseMilitary(int.Parse(unitModel.id))) {
                        UIGame uiGame = UIManager.GetInstance().GetGameWindow(WindowID.WindowID_Game) as UIGame;
                        uiGame.UpdateHPBar(unitModel.hp, unitModel.maxHp);
                    }
                }
                else if (modelMissile.missileType == ModelMissile.MissileType.MT_Frozen)
                {
                    unitModel.StopMove(modelMissile.frozenTime);
                }
            }
        }
        else
        {
            gridList = gridModel.GetNonemptyGrid(explodePos, modelMissile.halfWidth, modelMissile.halfHeight);
            RaycastHit hit;
            // The horizontal ray runs from halfWidth left of the point across 2 * halfWidth, so it
            // spans the whole width; the vertical ray only runs when the horizontal one hits
            // nothing, and at most one unit is hit, damaged or frozen as in the round blast.
            if (Physics.Raycast(explodePos + Vector3.left * modelMissile.halfWidth, Vector3.right,
                                out hit, modelMissile.halfWidth * 2, 2048))
            {
                ModelUnit unitModel = hit.transform.gameObject.GetComponent<View>().MyModel as ModelUnit;
                if (modelMissile.missileType == ModelMissile.MissileType.MT_Attack)
                    ModelBattlefield.Instance.modelMilitary.UnitGetAttack(unitModel, modelMissile.damage);
                else if (modelMissile.missileType == ModelMissile.MissileType.MT_Frozen)
                    unitModel.StopMove(modelMissile.frozenTime);
            }
            else if (Physics.Raycast(explodePos + Vector3.up * modelMissile.halfHeight, Vector3.down,
                                     out hit, modelMissile.halfHeight * 2, 2048))
            {
                ModelUnit unitModel = hit.transform.gameObject.GetComponent<View>().MyModel as ModelUnit;
                if (modelMissile.missileType == ModelMissile.MissileType.MT_Attack)
                    ModelBattlefield.Instance.modelMilitary.UnitGetAttack(unitModel, modelMissile.damage);
                else if (modelMissile.missileType == ModelMissile.MissileType.MT_Frozen)
                    unitModel.StopMove(modelMissile.frozenTime);
            }
        }
        // Blocks are handled only when the blast covered at least one non-empty cell.
        if (gridList.Count != 0)
        {
            // Keyed by GridItemInfo so that an item listed in several covered cells is hit once:
            // an item spanning two cells gets one GetAttack with the missile's damage, not two.
            // Every value stored is the same missile damage.
            Dictionary<GridItemInfo, int> blockDic = new Dictionary<GridItemInfo, int>();
            gridList.ApplyAllItem(gridItem => {
                gridItem.items.ApplyAllItem(info => {
                    if (!blockDic.ContainsKey(info)) {
                        blockDic.Add(info, modelMissile.damage);
                    }
                });
            });
            // Missile types other than MT_Attack and MT_Frozen leave the blocks untouched, just as
            // they leave units untouched above.
            switch (modelMissile.missileType)
            {
                case ModelMissile.MissileType.MT_Attack:
                {
                    blockDic.ApplyAllItem(x => (x.Key.block as ModelBlock).GetAttack(x.Value));
                    break;
                }
                case ModelMissile.MissileType.MT_Frozen:
                {
                    blockDic.ApplyAllItem(x => (x.Key.block as ModelBlock).Frozen(x.Value, modelMissile.frozenTime));
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Wires MissileExplodeHandle to the MissileExplode event so it runs each time that event is
    /// raised.
    /// </summary>
    public override void RegistEventHandle()
    {
        AddEventHandler(EventTypes.MissileExplode, MissileExplodeHandle);
    }
}

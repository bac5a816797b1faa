using UnityEngine;
using Core.MVC;
using System.Collections.Generic;

/// <summary>
/// Turns a missile explosion event into damage or freezing of the units and blocks the blast
/// reaches.
/// </summary>
public class CtrMissileExplode : Controller
{
    public CtrMissileExplode()
    {
    }
    /// <summary>
    /// Expects param[0] as the Vector3 explosion point and param[1] as the ModelMissile; a wrong
    /// type throws an InvalidCastException.
    /// </summary>
    private void MissileExplodeHandle(params object[] param)
    {
        ModelBattlefield.Instance.ࡈ.MissileExplode();
        Vector3 explodePos = (Vector3)param[0];
        ModelMissile modelMissile = (ModelMissile)param[1];
        ModelGrid gridModel = ModelBattlefield.Instance.ࡀ;
        List<SingleGridInfo> gridList = new List<SingleGridInfo>();
        // A positive ࡶ gives a round blast of that radius; otherwise the blast is the rectangle
        // given by akr and aks.
        if (modelMissile.ࡶ > 0)
        {
            gridList = gridModel.GetNonemptyGridAround(explodePos, modelMissile.ࡶ);
            // Layer mask 2048 is bit 11, so only colliders on layer 11 are found; each needs a
            // View component, or GetComponent returns null and the next line throws.
            Collider[] cs = Physics.OverlapSphere(explodePos, modelMissile.ࡶ, 2048);
            foreach (var item in cs)
            {
                ModelUnit unitModel = item.gameObject.GetComponent<View>().MyModel as ModelUnit;
                if (unitModel == null)
                {
                    continue;
                }
                if (modelMissile.ࡓ == ModelMissile.MissileType.MT_Attack)
                {
                    ModelBattlefield.Instance.ࡈ.UnitGetAttack(unitModel, modelMissile.ࡃ);
                    // Only defence units have their HP bar redrawn here, and bxl must parse as an
                    // int or int.Parse throws.
                    if (ConstantFun.IsDefenseMilitary(int.Parse(unitModel.bxl))) {
                        UIGame uiGame = UIManager.GetInstance().GetGameWindow(WindowID.WindowID_Game) as UIGame;
                        uiGame.UpdateHPBar(unitModel.bxn, unitModel.ࠓ);
                    }
                }
                else if (modelMissile.ࡓ == ModelMissile.MissileType.MT_Frozen)
                {
                    unitModel.StopMove(modelMissile.aku);
                }
            }
        }
        else
        {
            gridList = gridModel.GetNonemptyGrid(explodePos, modelMissile.akr, modelMissile.aks);
            RaycastHit hit;
            // The horizontal ray runs from akr left of the point across a length of 2 * akr, so it
            // spans the whole width; the vertical ray only runs when the horizontal one hits
            // nothing, and at most one unit is hit, damaged or frozen as in the round blast.
            if (Physics.Raycast(explodePos + Vector3.left * modelMissile.akr, Vector3.right,
                                out hit, modelMissile.akr * 2, 2048))
            {
                ModelUnit unitModel = hit.transform.gameObject.GetComponent<View>().MyModel as ModelUnit;
                if (modelMissile.ࡓ == ModelMissile.MissileType.MT_Attack)
                    ModelBattlefield.Instance.ࡈ.UnitGetAttack(unitModel, modelMissile.ࡃ);
                else if (modelMissile.ࡓ == ModelMissile.MissileType.MT_Frozen)
                    unitModel.StopMove(modelMissile.aku);
            }
            else if (Physics.Raycast(explodePos + Vector3.up * modelMissile.aks, Vector3.down,
                                     out hit, modelMissile.aks * 2, 2048))
            {
                ModelUnit unitModel = hit.transform.gameObject.GetComponent<View>().MyModel as ModelUnit;
                if (modelMissile.ࡓ == ModelMissile.MissileType.MT_Attack)
                    ModelBattlefield.Instance.ࡈ.UnitGetAttack(unitModel, modelMissile.ࡃ);
                else if (modelMissile.ࡓ == ModelMissile.MissileType.MT_Frozen)
                    unitModel.StopMove(modelMissile.aku);
            }
        }
        if (gridList.Count != 0)
        {
            // A block can cover several grid cells, so it is keyed once here and is hit only once
            // per blast.
            Dictionary<GridItemInfo, int> blockDic = new Dictionary<GridItemInfo, int>();
            gridList.ApplyAllItem(gridItem => {
                gridItem.ࢆ.ApplyAllItem(info => {
                    if (!blockDic.ContainsKey(info)) {
                        blockDic.Add(info, modelMissile.ࡃ);
                    }
                });
            });
            // Any other missile type leaves the blocks untouched.
            switch (modelMissile.ࡓ)
            {
                case ModelMissile.MissileType.MT_Attack:
                {
                    blockDic.ApplyAllItem(x => (x.Key.ajc as ModelBlock).GetAttack(x.Value));
                    break;
                }
                case ModelMissile.MissileType.MT_Frozen:
                {
                    blockDic.ApplyAllItem(x => (x.Key.ajc as ModelBlock).Frozen(x.Value, modelMissile.aku));
                    break;
                }
            }
        }
    }
    public override void RegistEventHandle()
    {
        AddEventHandler(EventTypes.MissileExplode, MissileExplodeHandle);
    }
}

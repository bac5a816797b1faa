/*
 * Applies battle actions to units. CreateMilitary first spends one item from ModelInventory. It
 * then either places a new unit in units, raises a bomb explosion event carrying a ModelMissile
 * built from the bomb's table row, or boosts every unit already on the field. The other methods
 * forward damage, knock-back, attack slowdown and stopping to the given ModelUnit.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战场上的单位操作：控制器把伤害、击退、减速、定身和放置都转到这里。
/// units 是放到战场上的兵（BattleField 给它们建视图、每帧推动），boss 是守城首领，createCount 是已放下的兵数。
/// </summary>
public class ModelMilitary
{
    public List<ModelUnit> units = new List<ModelUnit>();
    public ModelUnit boss;
    public int createCount;

    /// <summary>
    /// 炸弹爆炸、结算伤害之前调用。
    /// </summary>
    public void MissileExplode()
    {
    }

    public void UnitGetAttack(ModelUnit unit, int damage)
    {
        unit.GetAttack(damage);
    }

    /// <summary>
    /// 点击时也会在购买对话框之后调用，所以这里再检查一次背包。
    /// 兵放在 scenePos；炸弹在 scenePos 爆炸（MissileExplode 事件）；道具作用于场上所有的兵。
    /// </summary>
    public void CreateMilitary(int id, Vector3 scenePos)
    {
        // The item is spent before the effect is applied. A failed check returns with nothing
        // spent.
        ModelInventory inventory = ModelBattlefield.Instance.modelInventory;
        if (!inventory.CanUseInventory(id))
        {
            return;
        }
        inventory.UseInventory(id);
        if (ConstantFun.IsMissile(id))
        {
            TemplateMissile data = CsvManager.Instance.GetData<TemplateMissile>(id);
            ModelMissile missile = new ModelMissile();
            missile.radius = data.radius;
            missile.missileType = (ModelMissile.MissileType)data.type;
            missile.damage = data.damage;
            missile.halfWidth = data.halfWidth;
            missile.halfHeight = data.halfHeight;
            missile.frozenTime = data.frozenTime;
            // No damage is applied here; listeners of MissileExplode receive the position and the
            // missile.
            NotifyManager.RaiseEvent(EventTypes.MissileExplode, scenePos, missile);
            return;
        }
        if (ConstantFun.IsProp(id))
        {
            EffectProp prop = CsvDoubleKeyManager.Instance.GetData<EffectProp>(id, PlayerPrefs.GetInt(id.ToString(), 1));
            foreach (ModelUnit unit in units)
            {
                // 30001 治疗：恢复 nValue% 生命；30002 狂暴：攻击提高 nValue%
                if (id == 30001)
                {
                    // Integer math: maxHp 250, hp 100 and nValue 10 give 100 + 25 = 125, which is
                    // then capped at maxHp.
                    unit.hp = Mathf.Min(unit.maxHp, unit.hp + unit.maxHp * prop.nValue / 100);
                }
                else if (id == 30002)
                {
                    // Boosts compound on the current attack and truncate: attack 15 with nValue 10
                    // gains 1 and becomes 16.
                    unit.attack += unit.attack * prop.nValue / 100;
                }
            }
            return;
        }
        // Stats come from the row for the unit's saved level. Units placed later get no benefit
        // from props used earlier.
        TemplateMilitary military = CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(id, PlayerPrefs.GetInt(id + "level", 1));
        units.Add(new ModelUnit(id.ToString(), military.health, military.attack, scenePos));
        createCount++;
    }

    public void UnitRepel(ModelUnit unit, float speed, int damage)
    {
        unit.GetAttack(damage);
        // The knock-back speed replaces any earlier one. Damage goes through GetAttack, so hp
        // stays at 0 or above.
        unit.repelSpeed = speed;
    }

    public void SubAttackSpeed(ModelUnit unit, int percent, float duration)
    {
        unit.SubAttackSpeed(percent, duration);
    }

    public void StopMove(ModelUnit unit, float duration)
    {
        unit.StopMove(duration);
    }
}

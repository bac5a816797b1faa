using UnityEngine;

/// <summary>
/// 战场上的单位操作：控制器把伤害、击退、减速、定身和放置都转到这里。
/// 单位、炸弹和道具的实际生成属于战斗循环，这里只扣背包。
/// </summary>
public class ModelMilitary
{
    /// <summary>
    /// 炸弹爆炸、结算伤害之前调用。
    /// </summary>
    public void MissileExplode()
    {
    }

    public void UnitGetAttack(ModelUnit unit, int damage)
    {
        if (unit == null)
        {
            return;
        }
        unit.GetAttack(damage);
    }

    /// <summary>
    /// 点击时也会在购买对话框之后调用，所以这里再检查一次背包。
    /// </summary>
    public void CreateMilitary(int id, Vector3 scenePos)
    {
        ModelInventory inventory = ModelBattlefield.Instance.modelInventory;
        if (!inventory.CanUseInventory(id))
        {
            return;
        }
        inventory.UseInventory(id);
    }

    public void UnitRepel(ModelUnit unit, float speed, int damage)
    {
        if (unit == null)
        {
            return;
        }
        unit.GetAttack(damage);
        unit.repelSpeed = speed;
    }

    public void SubAttackSpeed(ModelUnit unit, int percent, float duration)
    {
        if (unit == null)
        {
            return;
        }
        unit.SubAttackSpeed(percent, duration);
    }

    public void StopMove(ModelUnit unit, float duration)
    {
        if (unit == null)
        {
            return;
        }
        unit.StopMove(duration);
    }
}

/*
 * Unpacks battle effect events and passes each one to the matching modelMilitary method. Area
 * damage is the exception: it finds units in a sphere and hits each one. Each handler expects a
 * fixed parameter order, and a wrong boxed type in a value slot makes the cast throw.
 */
using UnityEngine;
using Core.MVC;

/// <summary>
/// Sends hit, knockback, slowdown, freeze and area-damage events on to the battlefield's modelMilitary.
/// </summary>
public class CtrUnitBeAttacked : Controller
{
    public CtrUnitBeAttacked()
    {
    }
    private void UnitBeAttackedHandle(params object[] param)
    {
        // A param[0] that isn't a ModelUnit becomes null through the as cast and is still passed
        // to UnitGetAttack.
        ModelUnit model = param[0] as ModelUnit;
        int damage = (int)param[1];
        ModelBattlefield.Instance.modelMilitary.UnitGetAttack(model, damage);
    }

    /// <summary>
    /// Expects the unit, a boxed float knockback speed and a boxed int damage, in that order.
    /// </summary>
    private void UnitBeRepelHandle(params object[] param)
    {
        ModelUnit model = param[0] as ModelUnit;
        float speed = (float)param[1];
        int damage = (int)param[2];
        ModelBattlefield.Instance.modelMilitary.UnitRepel(model, speed, damage);
    }

    /// <summary>
    /// percent must be boxed as an int and duration as a float; for example, a boxed double for
    /// duration fails the unboxing cast.
    /// </summary>
    private void UnitSubAttackSpeedHandle(params object[] param)
    {
        ModelUnit model = param[0] as ModelUnit;
        int percent = (int)param[1];
        float duration = (float)param[2];
        ModelBattlefield.Instance.modelMilitary.SubAttackSpeed(model, percent, duration);
    }

    private void UnitStopMoveHandle(params object[] param)
    {
        ModelUnit model = param[0] as ModelUnit;
        float duration = (float)param[1];
        ModelBattlefield.Instance.modelMilitary.StopMove(model, duration);
    }

    /// <summary>
    /// Each collider in the sphere is handled separately, so a unit with several colliders in range
    /// is hit once per collider.
    /// </summary>
    private void UnitByRangeDamageHandle(params object[] param)
    {
        Vector3 pos = (Vector3)param[0];
        ModelBullet modelBullet = (ModelBullet)param[1];
        // Layer 1024 is bit 10; each unit within the bullet's radius takes its damage, and colliders with no
        // View throw.
        Collider[] colls = Physics.OverlapSphere(pos, modelBullet.radius, 1024);
        foreach(Collider coll in colls)
        {
            ModelUnit unit = coll.gameObject.GetComponent<View>().MyModel as ModelUnit;
            if (unit == null)
            {
                continue;
            }
            ModelBattlefield.Instance.modelMilitary.UnitGetAttack(unit, modelBullet.damage);
        }
    }

    public override void RegistEventHandle()
    {
        AddEventHandler(EventTypes.UnitBeAttacked, UnitBeAttackedHandle);
        AddEventHandler(EventTypes.UnitBeRepel, UnitBeRepelHandle);
        AddEventHandler(EventTypes.UnitSubAttackSpeed, UnitSubAttackSpeedHandle);
        AddEventHandler(EventTypes.UnitStopMove, UnitStopMoveHandle);
        AddEventHandler(EventTypes.UnitByRangeDamage, UnitByRangeDamageHandle);
    }
}

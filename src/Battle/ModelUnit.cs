using UnityEngine;
using Core.MVC;

/// <summary>
/// 一个单位：bxl 模板 id，bxn 当前血量，ࠓ 最大血量。血量到 0 时发 MilitaryDie(bxl)。
/// 定身、减攻速的结束时间按 Time.time 记。
/// </summary>
public class ModelUnit : Model
{
    public string bxl;
    public int bxn;
    public int ࠓ;
    public float repelSpeed;
    public int subAttackSpeedPercent;
    public float subAttackSpeedEndTime;
    public float stopMoveEndTime;

    public ModelUnit(string id, int health)
    {
        bxl = id;
        bxn = health;
        ࠓ = health;
    }

    public void GetAttack(int damage)
    {
        if (bxn <= 0)
        {
            return;
        }
        bxn -= damage;
        if (bxn <= 0)
        {
            bxn = 0;
            NotifyManager.RaiseEvent(EventTypes.MilitaryDie, bxl);
        }
    }

    public void StopMove(float duration)
    {
        stopMoveEndTime = Time.time + duration;
    }

    public void SubAttackSpeed(int percent, float duration)
    {
        subAttackSpeedPercent = percent;
        subAttackSpeedEndTime = Time.time + duration;
    }
}

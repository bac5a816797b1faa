/*
 * Keeps one unit's hit points, attack and timed effects. Effects store absolute end times, which
 * are compared against Time.time when read.
 */
using UnityEngine;
using Core.MVC;

/// <summary>
/// 一个单位（进攻方的兵，或守城首领）：id 模板 id，hp 当前血量，maxHp 最大血量，attack 攻击力，pos 场景位置。
/// 定身、减攻速的结束时间按 Time.time 记；血量到 0 后由战场移除（兵阵亡时发 MilitaryDie(id)）。
/// </summary>
public class ModelUnit : Model
{
    public string id;
    public int hp;
    public int maxHp;
    public int attack;
    public Vector3 pos;
    public float nextAttackTime;
    public float repelSpeed;
    public int subAttackSpeedPercent;
    public float subAttackSpeedEndTime;
    public float stopMoveEndTime;

    public ModelUnit(string id, int health, int attack, Vector3 pos)
    {
        this.id = id;
        hp = health;
        maxHp = health;
        this.attack = attack;
        this.pos = pos;
    }

    public void GetAttack(int damage)
    {
        // hp is floored at 0, so a check for 0 also catches overkill.
        hp -= damage;
        if (hp < 0)
        {
            hp = 0;
        }
    }

    public void StopMove(float duration)
    {
        // A later call replaces the end time, even when its duration is shorter.
        stopMoveEndTime = Time.time + duration;
    }

    public void SubAttackSpeed(int percent, float duration)
    {
        subAttackSpeedPercent = percent;
        subAttackSpeedEndTime = Time.time + duration;
    }

    /// <summary>
    /// 两次攻击的间隔：1 秒，减攻速期间按百分比变长。
    /// </summary>
    public float AttackInterval()
    {
        if (Time.time < subAttackSpeedEndTime)
        {
            // Example: percent 50 gives 100/50 = 2 seconds, and percent 20 gives 1.25 seconds.
            return 100f / (100 - subAttackSpeedPercent);
        }
        return 1f;
    }
}

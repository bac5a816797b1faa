/*
 * A block takes damage through GetAttack. On its first drop to 0 hp it leaves the grid, adds 1 to
 * its PlayerPrefs counter and raises SpoilsChange with its gold. Frozen applies damage and sets
 * frozenEndTime, which BattleField reads.
 */
using UnityEngine;
using Core.MVC;

/// <summary>
/// 一座建筑（城墙、塔……）：id 建筑 id（TemplateEditRoom），hp 当前耐久，gold 被摧毁时抢到的金币。
/// 被摧毁时从网格移除，发 SpoilsChange(gold)，并把 PlayerPrefs[id] 加 1（摧毁建筑成就）。
/// </summary>
public class ModelBlock : Model
{
    public int id;
    public int hp;
    public int gold;
    public float frozenEndTime;

    public ModelBlock(int id, int hp, int gold)
    {
        this.id = id;
        this.hp = hp;
        this.gold = gold;
    }

    public void GetAttack(int damage)
    {
        // Hits on a destroyed block are ignored, so the rewards fire only once.
        if (hp <= 0)
        {
            return;
        }
        hp -= damage;
        if (hp <= 0)
        {
            // Clamped so hp never goes below 0: hp 30 taking 50 ends at 0.
            hp = 0;
            ModelBattlefield.Instance.modelGrid.RemoveBlock(this);
            PlayerPrefs.SetInt(id.ToString(), PlayerPrefs.GetInt(id.ToString(), 0) + 1);
            NotifyManager.RaiseEvent(EventTypes.SpoilsChange, gold);
        }
    }

    /// <summary>
    /// 冰弹：受到伤害并冻结 duration 秒（冻结时不还击）。
    /// </summary>
    public void Frozen(int damage, float duration)
    {
        GetAttack(damage);
        // The freeze time is set even if the hit destroyed the block.
        frozenEndTime = Time.time + duration;
    }
}

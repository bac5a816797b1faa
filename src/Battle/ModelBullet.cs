using Core.MVC;

/// <summary>
/// 范围伤害的子弹（UnitByRangeDamage 事件的参数）：半径 radius 内的单位各受 damage 伤害。
/// </summary>
public class ModelBullet : Model
{
    public float radius;
    public int damage;
}

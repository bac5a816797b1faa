using Core.MVC;

/// <summary>
/// 一颗炸弹（MissileExplode 事件的参数）：radius > 0 时是半径 radius 的圆形爆炸，否则是半宽 halfWidth、半高 halfHeight 的矩形；
/// damage 伤害，missileType 类型，frozenTime 冰冻时间。
/// </summary>
public class ModelMissile : Model
{
    public enum MissileType
    {
        MT_Attack,
        MT_Frozen,
    }

    public float radius;
    public MissileType missileType;
    public int damage;
    public float halfWidth;
    public float halfHeight;
    public float frozenTime;
}

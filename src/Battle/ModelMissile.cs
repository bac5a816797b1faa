using Core.MVC;

/// <summary>
/// 一颗炸弹（MissileExplode 事件的参数）：ࡶ > 0 时是半径 ࡶ 的圆形爆炸，否则是半宽 akr、半高 aks 的矩形；
/// ࡃ 伤害，ࡓ 类型，aku 冰冻时间。
/// </summary>
public class ModelMissile : Model
{
    public enum MissileType
    {
        MT_Attack,
        MT_Frozen,
    }

    public float ࡶ;
    public MissileType ࡓ;
    public int ࡃ;
    public float akr;
    public float aks;
    public float aku;
}

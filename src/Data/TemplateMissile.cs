/// <summary>
/// 炸弹表，键为炸弹id
/// </summary>
public class TemplateMissile
{
    public string nId;
    public string aIcon;
    // 爆炸：type 0 伤害、1 冰冻；radius > 0 为圆形，否则为半宽 halfWidth、半高 halfHeight 的矩形
    public int type;
    public int damage;
    public float radius;
    public float halfWidth;
    public float halfHeight;
    public float frozenTime;
}

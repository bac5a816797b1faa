/// <summary>
/// 编辑房间表
/// </summary>
public class TemplateEditRoom
{
    public string id;
    public string name;
    public string iconName;
    // 战场上的建筑：耐久、还击的攻击力和射程、摧毁时抢到的金币、占的格子
    public int hp;
    public int attack;
    public float range;
    public int gold;
    /// <summary>
    /// width and height are in grid cells. CtrEditRoom uses them to hit-test a room from its
    /// bottom-left PosX, PosY.
    /// </summary>
    public int width;
    public int height;
}

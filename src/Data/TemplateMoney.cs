/// <summary>
/// 材料换金币表，键 "1"~"3"：每行可用三种材料之一换取 need_money 金币
/// </summary>
public class TemplateMoney
{
    public int need_money;
    public string need_item1;
    public string change_value1;
    public string need_item2;
    public string change_value2;
    public string need_item3;
    public string change_value3;
}

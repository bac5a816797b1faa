/// <summary>
/// 编辑房间表
/// </summary>
public class TemplateEditRoom
{
    public string id;
    public string name;
    public string iconName;
}

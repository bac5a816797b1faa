/// <summary>
/// 对话表：id 一句话，text 文字，next 下一句的 id（空为说完）
/// </summary>
public class TemplateTalk
{
    public string id;
    public string text;
    public string next;
}

/// <summary>
/// 炸弹表，键为炸弹id
/// </summary>
public class TemplateMissile
{
    public string nId;
    public string aIcon;
}

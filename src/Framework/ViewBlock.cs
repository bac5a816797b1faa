/// <summary>
/// 建筑块的视图
/// </summary>
public class ViewBlock : Core.MVC.View
{
}

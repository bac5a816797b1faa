/// <summary>
/// 计时管理（由 ManagerMain 启动时创建）
/// </summary>
public class ManagerTimer : ToolSingleton<ManagerTimer>
{
}

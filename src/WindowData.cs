using System.Collections.Generic;

/// <summary>
/// 窗口显示数据
/// </summary>
public class WindowData
{
	/// <summary>
	/// Resources缓存
	/// </summary>
	public bool cachable = false;
	
	/// <summary>
	/// 窗口类型
	/// </summary>
	public UIWindowType windowType = UIWindowType.Normal;
	
	/// <summary>
	/// 窗口显示模式
	/// </summary>
	public UIWindowShowMode windowShowMode = UIWindowShowMode.DoNothing;
	
	/// <summary>
	/// 窗口碰撞体模式
	/// </summary>
	public UIWindowColliderMode windowColliderMode = UIWindowColliderMode.None;
}

/// <summary>
/// 回退序列数据
/// </summary>
public class BackWindowSequenceData
{
	/// <summary>
	/// 当前窗口
	/// </summary>
	public UIBaseWindow currentWindow;
	
	/// <summary>
	/// 记录回退序列的栈
	/// </summary>
	public List<WindowID> backWindowSequence;
}

/// <summary>
/// 窗口显示时的传递数据
/// </summary>
public class ShowWindowData
{
	/// <summary>
	/// 是否关闭显示前所有窗口
	/// </summary>
	public bool IsCloseOtherWindow = false;
	
	/// <summary>
	/// 是否不加入回退
	/// </summary>
	public bool IsDonotFromBack = false;
	
	/// <summary>
	/// 参数列表
	/// </summary>
	public object parameters = null;
}

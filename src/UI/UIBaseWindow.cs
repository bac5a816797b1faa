/*
 * Base for windows. Awake runs the subclass's InitWindowOnAwake first and then wires closeButton,
 * so a subclass must find that button inside InitWindowOnAwake. Showing and hiding toggle the
 * object through NGUITools, and an optional return delegate lets a window handle the back action.
 */
using System;
using UnityEngine;

/// <summary>
/// 返回逻辑：返回 true 表示已处理
/// </summary>
public delegate bool BoolDelegate();

/// <summary>
/// 窗口基类：Awake 时调用 InitWindowOnAwake，之后把 closeButton 的点击接到 UIManager.HideWindow。
/// </summary>
public class UIBaseWindow : MonoBehaviour
{
    public WindowID windowID;
    [System.NonSerialized] public GameObject closeButton;
    public bool isOnAnimation;
    public WindowData windowData = new WindowData();

    /// <summary>
    /// Only one delegate is kept, so registering again replaces it.
    /// </summary>
    private BoolDelegate returnPreLogic;

    void Awake()
    {
        InitWindowOnAwake();
        // 子类在 base.InitWindowOnAwake 之后才找到关闭按钮，所以在这里接
        if (closeButton != null)
        {
            UIEventListener.Get(closeButton).onClick = go => UIManager.GetInstance().HideWindow(windowID);
        }
    }

    public virtual void InitWindowOnAwake()
    {
    }

    public virtual void InitWindowData()
    {
    }

    public virtual void ShowWindow(object data = null)
    {
        NGUITools.SetActive(gameObject, true);
    }

    /// <summary>
    /// The callback runs after the object is deactivated.
    /// </summary>
    public virtual void HideWindow(Action callback = null)
    {
        NGUITools.SetActive(gameObject, false);
        if (callback != null)
        {
            callback();
        }
    }

    protected void RegisterReturnLogic(BoolDelegate logic)
    {
        returnPreLogic = logic;
    }

    /// <summary>
    /// 执行注册的返回逻辑，没有注册时返回 false
    /// </summary>
    public bool ExecuteReturnLogic()
    {
        return returnPreLogic != null && returnPreLogic();
    }
}

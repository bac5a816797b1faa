/*
 * Popup that shows a diamond price, up to three material shortfalls and one action button whose
 * handler the caller supplies. InitWindowOnAwake looks up the price label, the button and three
 * icon/count slots; InitInfo then fills them, and SetBtnCallBack wires the button. Showing and
 * hiding run a scale tween on the Center node, and isOnAnimation stays true until the tween's
 * finish callback fires. Hiding deactivates the object only after the reverse tween ends.
 */
using System;
using UnityEngine;

public class UIDiamondExchange : UIBaseWindow, IWindowAnimation
{
    /// <summary>
    /// 最多显示的材料图标数量
    /// </summary>
    private const int maxDisplayIcon = 3;

    #region 变量
    /// <summary>
    /// 执行动画的节点
    /// </summary>
    private GameObject _AnimationNode;

    /// <summary>
    /// 动画组件
    /// </summary>
    private TweenScale _TweenScale;

    /// <summary>
    /// 需求的钻石数量
    /// </summary>
    private UILabel _count;

    /// <summary>
    /// 跳转按钮
    /// </summary>
    private GameObject _leftBtn;
    /// <summary>
    /// 显示材料图标
    /// </summary>
    private UISprite[] _icon; 

    /// <summary>
    /// 显示材料需求记数
    /// </summary>
    private UILabel[] _iconCount;
    #endregion
    public UIDiamondExchange()
    {
    }
    public override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        this.InitWindowData();
        windowID = WindowID.WindowID_DiamondExchange;
        _AnimationNode = GameUtility.FindDeepChild(gameObject, "Center").gameObject; // 开启动画的地址
        closeButton = GameUtility.FindDeepChild(gameObject, "Center/Btns/Close").gameObject;
        _leftBtn = GameUtility.FindDeepChild(gameObject, "Center/Btns/LeftBtn").gameObject;

        _count = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/Diamond/count");

        // Both slot arrays are sized to maxDisplayIcon, and InitInfo indexes all three slots, so
        // each of the child paths below must exist.
        _icon = new UISprite[maxDisplayIcon];
        _iconCount = new UILabel[maxDisplayIcon]; 
        _icon[0] = GameUtility.FindDeepChild<UISprite>(gameObject, "Center/Stuff/icon");
        _icon[1] = GameUtility.FindDeepChild<UISprite>(gameObject, "Center/Stuff2/icon");
        _icon[2] = GameUtility.FindDeepChild<UISprite>(gameObject, "Center/Stuff3/icon");
        _iconCount[0] = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/Stuff/count");
        _iconCount[1] = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/Stuff2/count");
        _iconCount[2] = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/Stuff3/count");
    }

    public void SetBtnCallBack(UIEventListener.VoidDelegate cb)
    {
        // Assignment replaces any earlier click handler, so only the callback from the last call
        // stays active.
        UIEventListener.Get(_leftBtn).onClick = cb;
    }

    /// <summary>
    /// 初始化显示的数据
    /// </summary>
    public void InitInfo(int diamondNeed,int[] stuffNeed,string[] iconName)
    {

        _count.text = diamondNeed.ToString();
        // Every slot is hidden first, then re-shown by count: one entry uses only the third slot,
        // two entries use the first two, and three use all of them. An empty array or more than
        // three entries leaves every slot hidden. iconName is read at the same positions, so it
        // needs at least as many entries as stuffNeed.
        for (int i = 0; i < maxDisplayIcon;i++ )
        {
            _iconCount[i].gameObject.SetActive(false);
            _icon[i].gameObject.SetActive(false);
            if (stuffNeed.Length == 1 && i == 2)
            {
                _iconCount[i].gameObject.SetActive(true);
                _icon[i].gameObject.SetActive(true);
                _iconCount[i].text = stuffNeed[0].ToString();
                _icon[i].spriteName = iconName[0];
            }
            else if (stuffNeed.Length == 2 && i != 2)
            {
                _iconCount[i].gameObject.SetActive(true);
                _icon[i].gameObject.SetActive(true);
                _iconCount[i].text = stuffNeed[i].ToString();
                _icon[i].spriteName = iconName[i];
            }
            else if(stuffNeed.Length == 3)
            {
                if (i >= stuffNeed.Length)
                {
                    break;
                }
                _iconCount[i].gameObject.SetActive(true);
                _icon[i].gameObject.SetActive(true);
                _iconCount[i].text = stuffNeed[i].ToString();
                _icon[i].spriteName = iconName[i];
            }
        }
    }

    /// <summary>
    /// 初始化窗口数据
    /// </summary>
    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.windowShowMode = UIWindowShowMode.DoNothing;
        windowData.windowColliderMode = UIWindowColliderMode.WithBg;
    }

    #region 窗口显示和隐藏
    /// <summary>
    /// Base ShowWindow is not called; the object is activated here and the forward tween is
    /// started.
    /// </summary>
    public override void ShowWindow(object data = null)
    {
        NGUITools.SetActive(gameObject, true);
        isOnAnimation = true;

        // 执行开启动画
        EnterAnimation(() =>
        {
            isOnAnimation = false;
        });
    }

    public override void HideWindow(Action onFinish)
    {
        // 播放关闭动画
        isOnAnimation = true;
        QuitAnimation(delegate
        {
            isOnAnimation = false;

            // Deactivation waits for the reverse tween, so the shrink plays before the window
            // disappears, and onFinish runs only after that.
            NGUITools.SetActive(gameObject, false);

            // 回调关闭窗口
            if (null != onFinish)
            {
                onFinish();
            }
        });
    }

    public void EnterAnimation(EventDelegate.Callback  cb)
    {
        // The tween is fetched from the Center node on first use and then reused by both
        // directions and by ResetAnimation.
        if (_TweenScale == null)
        {
            _TweenScale = _AnimationNode.GetComponent<TweenScale>();
        }
        _TweenScale.PlayForward();
        
        // EventDelegate.Set replaces the finish callbacks, so an earlier enter or quit callback
        // does not also fire.
        EventDelegate.Set(_TweenScale.onFinished, cb);
    }

    public void QuitAnimation(EventDelegate.Callback  cb)
    {
        if (_TweenScale == null)
        {
            _TweenScale = _AnimationNode.GetComponent<TweenScale>();
        }

        _TweenScale.PlayReverse();
        EventDelegate.Set(_TweenScale.onFinished, cb);
    }

    public void ResetAnimation()
    {
        // Before either animation has played the tween is not cached, so a reset does nothing.
        if (_TweenScale != null)
        {
            _TweenScale.ResetToBeginning();
        }
    }
    #endregion
}

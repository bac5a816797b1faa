/*
 * Runs a prize wheel pop-up. On awake it links currency displays to their PlayerPrefs keys and
 * sets up each LotteryItem from the config row with the same index. A start click picks a prize
 * index, spins the needle to an angle inside that prize's range and stamps the spin time. When the
 * spin ends, OnFinish adds the reward to PlayerPrefs, raises change events, refreshes the matching
 * display and opens the prize window. Showing hides the top bar and hiding shows it again.
 */
using Core.MVC;
using System;
using System.Collections.Generic;
using UnityEngine;
public class UILottery : UIBaseWindow, IWindowAnimation
{
    private TweenScale _TweenTS;
    private GameObject startBtn;
    private GameObject needle;

    private List<LotteryItem> items;
    private int index;

    private Dictionary<int, UpdateNum> dict;
    private GameObject closeBtn;

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_Lottery;
        base.InitWindowOnAwake();
        InitWindowData();
        closeButton = GameUtility.FindDeepChild(gameObject,"Top left/Close").gameObject;
        startBtn = GameUtility.FindDeepChild(gameObject,"Animal/Start").gameObject;
        needle = GameUtility.FindDeepChild(gameObject, "Animal/Needle").gameObject;
        closeBtn = GameUtility.FindDeepChild(gameObject, "Animal/Close").gameObject;

        //更新货币
        dict = new Dictionary<int, UpdateNum>();
        // Dictionary keys are PlayerPrefs keys; OnFinish refreshes a display only when the reward
        // id is one of them.
        dict.Add((int)PlayerPrefsKeys.MONEY_KEY, GameUtility.FindDeepChild<UpdateNum>(gameObject, "Top right/Gold"));
        dict.Add((int)InventoryID.IID_CostItem_Crystal, GameUtility.FindDeepChild<UpdateNum>(gameObject, "Top right/Stamina"));
        dict.Add((int)PlayerPrefsKeys.WATER_BOX, GameUtility.FindDeepChild<UpdateNum>(gameObject, "Top right/Stuff1"));
        dict.Add((int)PlayerPrefsKeys.SHIELD, GameUtility.FindDeepChild<UpdateNum>(gameObject, "Top right/Stuff2"));
        dict.Add((int)PlayerPrefsKeys.STRONG_MEDICINE, GameUtility.FindDeepChild<UpdateNum>(gameObject, "Top right/Stuff3"));

        items = new List<LotteryItem>();
        gameObject.GetComponentsInChildren<LotteryItem>(items);
        for (int i = 0, count = items.Count; i < count; ++i)
        {
            items[i].OnAwakeInit();
            // Item i reads config row i, so the child order found by GetComponentsInChildren must
            // match the config order.
            items[i].Init(LotteryConfig.Instance().get(i, "icon"), LotteryConfig.Instance().getInt(i, "count"), LotteryConfig.Instance().getFloat(i, "xishu"));
        }
        // 注册回调 
        UIEventListener.Get(startBtn).onClick = (GameObject go) =>
        {
            ClickStart();
            // Disabling the button blocks another spin for as long as it stays disabled.
            startBtn.GetComponent<UIButton>().isEnabled = false;
        };

        UIEventListener.Get(closeBtn).onClick = (GameObject go) =>
        {
            UIManager.GetInstance().HideWindow(windowID);
        };
    }
    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.windowShowMode = UIWindowShowMode.DoNothing;
        windowData.windowColliderMode = UIWindowColliderMode.WithBg;
    }
    public override void ShowWindow( object data = null )
    {
        base.ShowWindow ( data );
        isOnAnimation = true;
        items.ApplyAllItem(item => { item.UpdateCount(); });
        // 隐藏主界面的上部 TopBar
        UIManager.GetInstance().HideWindow(WindowID.WindowID_TopBar);
        foreach (var kv in dict)
        {
            // Displays start from the stored counts, with 0 for a missing key.
            kv.Value.Init(PlayerPrefs.GetInt(kv.Key.ToString(), 0));
        }
        EnterAnimation(delegate() { isOnAnimation = false; });
    }
    public override void HideWindow( Action call )
    {
        isOnAnimation = true;
        // The top bar hidden in ShowWindow comes back as soon as closing starts, before the tween
        // ends.
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_TopBar);
        QuitAnimation(() => 
        {
            isOnAnimation = false;
            NGUITools.SetActive(gameObject, false);
            if (call != null)
            {
                call();
            }
        });
    }
    public void EnterAnimation(EventDelegate.Callback call)
    {
        if (_TweenTS == null)
        {
            // Unlike the other windows here, the tween is also looked up in children.
            _TweenTS = gameObject.GetComponentInChildren<TweenScale>();
        }
        _TweenTS.PlayForward();
        EventDelegate.Set(_TweenTS.onFinished, call);
    }

    public void QuitAnimation( EventDelegate.Callback call )
    {
        if (_TweenTS == null)
        {
            _TweenTS = gameObject.GetComponentInChildren<TweenScale>();
        }
        _TweenTS.PlayReverse();
        EventDelegate.Set(_TweenTS.onFinished, call);
    }

    public void ResetAnimation()
    {
        if (_TweenTS != null)
        {
            _TweenTS.ResetToBeginning();
        }
    }
    #region 开始转动
    void ClickStart()
    {
        index = LotteryConfig.Instance().getRandIndex();
        float angle = UnityEngine.Random.Range(LotteryConfig.Instance().getFloat(index, "leftAngle"), LotteryConfig.Instance().getFloat(index, "rightAngle"));
        TweenRotation needleRotation = needle.GetComponent<TweenRotation>();
        // A fresh TweenRotation is added on every spin and removed when it finishes. The
        // existing one only supplies the easing method.
        TweenRotation t = needle.AddComponent<TweenRotation>();
        t.from = new Vector3(0, 0, needleRotation.transform.localEulerAngles.z);
        // A negative z target spins the needle about ten full turns before it settles at the
        // chosen angle; with angle 45 the tween ends at z -3555.
        t.to = new Vector3(0, 0, -3600 + angle);
        t.duration = 5;
        t.onFinished.Add(new EventDelegate(OnFinish));
        // OnFinish is added before the destroy handler, so it runs first.
        t.onFinished.Add(new EventDelegate(() => Destroy(t)));
        t.method = needleRotation.method;
        t.Play(true);
        // 更新最后一次抽奖时间
        PlayerPrefs.SetString("LotteryTime", DateTime.Now.ToFileTime().ToString());
    }

    void OnFinish()
    {
        int id = LotteryConfig.Instance().getInt(index, "rewardId");
        int count = PlayerPrefs.GetInt(id.ToString(), 0);
        // The reward scales with level: count 10, level 2 and xishu 1.5 give 10 × 3^1.5 ≈ 51.96,
        // which is stored as 51.
        float value = LotteryConfig.Instance().getFloat(index, "count") * Mathf.Pow(LevelManager.Instance.curLevel + 1, LotteryConfig.Instance().getFloat(index, "xishu"));

        count += (int)value;
        PlayerPrefs.SetInt(id.ToString(), count);

        if (id == (int)PlayerPrefsKeys.MONEY_KEY)
        {
            NotifyManager.RaiseEvent(EventTypes.GoldUpdate);
        }
        else if (id == 50000)
        {
            // Key 50000 is the same diamond key UIBombPanel reads; this reward raises the diamond
            // event with its amount.
            NotifyManager.RaiseEvent(EventTypes.DiamondChange, ((int)value), true, id, (int)value);
        }

        if (dict.ContainsKey(id))
        {
            dict[id].SetCount(PlayerPrefs.GetInt(id.ToString(), 0));
        }
        // 奖励展示
        UIShowPrizes prizes = (UIShowPrizes)UIManager.GetInstance().ShowWindow(WindowID.WindowID_UIShowPrizes);
        prizes.Init(((int)value).ToString(), LotteryConfig.Instance().get(index, "icon"));
    }
    #endregion 开始转动
}

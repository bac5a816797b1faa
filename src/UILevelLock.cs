/*
 * Popup listing the unlock requirements for a level config id passed as data. ShowWindow resets
 * both rows and looks up TemplateCastleMap by data.ToString(). A set TotalStar is compared with
 * the stars summed from PlayerPrefs. A set RequirMilitaryNeed of the form "id;level" is compared
 * with the stored military level, and the go button appears when that requirement is unmet. The go
 * button hides the popup, then either leaves for the level scene or opens the upgrade window,
 * depending on preGameState.
 */
using System;
using Core.Asset;
using Core.MVC;
using UnityEngine;

/// <summary>
/// 不符合条件无法进入的关卡提示界面
/// </summary>
public class UILevelLock : UIBaseWindow,IWindowAnimation
{
    TweenScale mTsAnimation;
    UILabel mLabelFirst;
    GameObject mFirstObj;
    GameObject mSecondObj;
    UILabel mLabelSecond;
    UISprite mSpriteSecond;
    GameObject mBtnGoto;
    private int mMilitaryId;

    public override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        InitWindowData();
        windowID = WindowID.WindowID_LevelLock;
        closeButton = GameUtility.FindDeepChild(gameObject, "Close").gameObject;
        mLabelFirst = GameUtility.FindDeepChild<UILabel>(gameObject, "item1/Label");
        mFirstObj = GameUtility.FindDeepChild(gameObject, "item1/finish").gameObject;
        mSecondObj = GameUtility.FindDeepChild(gameObject, "item2/finish").gameObject;
        mLabelSecond = GameUtility.FindDeepChild<UILabel>(gameObject, "item2/Label");
        mSpriteSecond = GameUtility.FindDeepChild<UISprite>(gameObject, "item2/icon");
        mBtnGoto = GameUtility.FindDeepChild(gameObject, "item2/Button").gameObject;

        UIEventListener.Get(mBtnGoto).onClick = delegate
        {
            UIManager.GetInstance().HideWindow(windowID, null);
            ClickGoTo();
        };
    }

    private void ClickGoTo()
    {
        // Outside GS_Battle_Pre, the battlefield model, its controller and the cached prefabs are
        // released before the scene change to SceneLevel, which is raised with "MilitaryUpgrade".
        // In the pre-battle state, the upgrade window opens directly for mMilitaryId.
        if (ManagerGameState.Instance.preGameState != GameState.GS_Battle_Pre)
        {
            ModelBattlefield.Instance.DestorySelf();
            ManagerController.Instance.ReleaseCTR(BattlefieldContainer.FromTownContainer);
            AssetPrefabFactory.Instance.Clean();
            NotifyManager.RaiseEvent(EventTypes.ChangeSceneBegin, SceneNames.SceneLevel, "MilitaryUpgrade");
        }
        else
        {
            ShowWindowData data = new ShowWindowData();
            data.parameters = mMilitaryId;
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_MilitaryUpgrade, data);
        }
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowShowMode = UIWindowShowMode.DoNothing;
        windowData.windowType = UIWindowType.PopUp;
        windowData.windowColliderMode = UIWindowColliderMode.WithBg;
    }

    /// <summary>
    /// data must be non-null, since ToString is called on it. With no template for that id, only
    /// the reset defaults are shown.
    /// </summary>
    public override void ShowWindow(object data = null)
    {
        base.ShowWindow(data);
        EnterAnimation(null);
        mFirstObj.SetActive(true);
        mSecondObj.SetActive(false);
        mBtnGoto.SetActive(false);
        mLabelFirst.text = "收集  0";
        mLabelSecond.text = string.Empty;
        mSpriteSecond.spriteName = string.Empty;
        
        TemplateCastleMap template = CsvManager.Instance.GetData<TemplateCastleMap>(data.ToString());
        if (template == null)
        {
            return;
        }
        bool hasStar = true;
        if (template.TotalStar != string.Empty)
        {
            //获取收集关卡多少星星
            int starSum = 0;
            // Sums the stars under keys "0" to curTopLevel, the keys UIItemLevel uses in general
            // mode. For example, stars 3, 2 and 1 on levels 0 to 2 total 6, which meets a
            // TotalStar of "6".
            for (int i = 0; i <= LevelManager.Instance.curTopLevel; i++)
            {
                starSum += PlayerPrefs.GetInt(i.ToString(), 0);
            }
            hasStar = starSum >= int.Parse(template.TotalStar);
            // The NGUI color tag turns the text red when the requirement is unmet.
            mLabelFirst.text = hasStar ? "1.收集  " + template.TotalStar : "[ff0000]收集  " + template.TotalStar;
            mFirstObj.SetActive(hasStar);
        }
        if (template.RequirMilitaryNeed != string.Empty)
        {
            string[] str = template.RequirMilitaryNeed.Split(';');
            // For example, "1001;3" means military 1001 must reach level 3, checked against
            // PlayerPrefs key "1001level". A missing key counts as level 1.
            mMilitaryId = int.Parse(str[0]);
            
            TemplateMilitary tempateMilitary = CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(mMilitaryId,
                int.Parse(str[1]));
            string _name = tempateMilitary.MilitaryName;
            string _iconname = tempateMilitary.Icon;


            bool hasLevel = PlayerPrefs.GetInt(str[0] + "level", 1) >= int.Parse(str[1]);
            mLabelSecond.text = "2." + (hasLevel ? _name + "达到" + str[1] + "级" : _name + "[ff0000]达到" + str[1] + "级");
            mSecondObj.SetActive(hasLevel);
            mBtnGoto.SetActive(!hasLevel);
            mSpriteSecond.spriteName = _iconname;
        }
    }
    

    /// <summary>
    /// Deactivates the object once the reverse tween ends, instead of calling base.HideWindow.
    /// </summary>
    public override void HideWindow(Action callback = null)
    {
        QuitAnimation(delegate()
        {
            NGUITools.SetActive(gameObject, false); 
        });
    }
    public void EnterAnimation(EventDelegate.Callback callback)
    {
        if (mTsAnimation == null)
        {
            mTsAnimation = gameObject.GetComponent<TweenScale>();
        }
        mTsAnimation.PlayForward();
        EventDelegate.Set(mTsAnimation.onFinished, callback);
    }

    public void QuitAnimation(EventDelegate.Callback callback)
    {
        if (mTsAnimation == null)
        {
            mTsAnimation = gameObject.GetComponent<TweenScale>();
        }
        mTsAnimation.PlayReverse();
        EventDelegate.Set(mTsAnimation.onFinished, callback);
    }

    public void ResetAnimation()
    {
        if (mTsAnimation != null)
        {
            mTsAnimation.ResetToBeginning();
        }
    }


    /// <summary>
    /// Returns the id parsed by the last ShowWindow that had a military requirement. ShowWindow
    /// does not reset it, so it is 0 until such a requirement is read.
    /// </summary>
    public int GetMilitaryId()
    {
        return mMilitaryId;
    }
}

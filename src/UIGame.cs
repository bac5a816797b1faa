/*
 * Runs the in-battle HUD. On awake it looks up child widgets by path and wires the pause, start
 * and speed-toggle clicks. Each ShowWindow resets the pre-battle layout: stamina cost, required
 * level, boss bar and missile panel, then raises SelectMilitary. The start click calls StartGame,
 * which checks and deducts stamina kept in PlayerPrefs, switches the HUD to battle mode and raises
 * StartGame. ShowCountdown relies on mCountdownTime, which StartGame sets, and runs at most once
 * per showing because ShowWindow clears isShowedCountDown.
 */
using System;
using System.Collections.Generic;
using Core.MVC;
using UnityEngine;

public class UIGame : UIBaseWindow
{
    public AttackItemTable AttackTable;
    public AttackItemSelect AttackSelect;
    private UIGameTarget mGameTarget;
    private Countdown mCountdown;
    private GameObject mGamePause;
    private GameObject mGameStart;
    private UILabel mNeedEnergy;
    private BossHPBarControl mBossHpBar;
    private SelfItem mGold;
    private UILabel mNeedLevel;
    /// <summary>
    /// Seconds handed to Countdown.StartCount. It stays 0 until StartGame copies the stage's
    /// Countdown, and 0 makes ShowCountdown skip the countdown.
    /// </summary>
    private int mCountdownTime;
    /// <summary>
    /// Guards ShowCountdown so the target timer starts once per ShowWindow.
    /// </summary>
    private bool isShowedCountDown;
    private GameObject mGameSpeedUp;
    //当前游戏状态， true为快进状态
    private bool mCurSpeedUpState;
    private GameObject mMissleContainer;
    private UILabel mTextMissleCount;
    private UpdateNum mGameGold;

    public UIGameTarget GameTarget
    {
        get { return mGameTarget; }
    }

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_Game;
        base.InitWindowOnAwake();
        InitWindowData();

        mCountdownTime = 0;
        mGameTarget = GameUtility.FindDeepChild<UIGameTarget>(gameObject, "TopRight/GameTarget");
        mCountdown = GameUtility.FindDeepChild<Countdown>(gameObject, "Top/Countdown");
        mGamePause = GameUtility.FindDeepChild(gameObject, "TopLeft/PauseGame").gameObject;
        mGameStart = GameUtility.FindDeepChild(gameObject, "BottomRight/StartGame").gameObject;
        mMissleContainer = GameUtility.FindDeepChild(gameObject, "BottomLeft/MissileLevel").gameObject;
        mTextMissleCount = GameUtility.FindDeepChild<UILabel>(gameObject, "BottomLeft/MissileLevel/MissileItem/freeCount");

        mBossHpBar = GameUtility.FindDeepChild<BossHPBarControl>(gameObject, "Top/BossHp");
        mBossHpBar.gameObject.SetActive(false);
        mGold = GameUtility.FindDeepChild<SelfItem>(gameObject, "TopRight/ItemGold");
        mNeedEnergy = GameUtility.FindDeepChild<UILabel>(gameObject, "BottomRight/StartGame/Stamina/count");
        mNeedLevel = GameUtility.FindDeepChild<UILabel>(gameObject, "BottomRight/BuildLevel/Level");

        mGameSpeedUp = GameUtility.FindDeepChild(gameObject, "TopLeft/SpeedUp").gameObject;
        mGameSpeedUp.SetActive(false);
        AttackSelect.InitOnAwake();

        this.mGameGold = GameUtility.FindDeepChild<UpdateNum>(gameObject, "TopLeft/Gold");

        AttackTable.InitOnAwake();
        mCurSpeedUpState = false;
        // Passes preGameState to the pause window as its parameters, then marks the game paused
        // before showing it.
        UIEventListener.VoidDelegate delUIPause = delegate
        {
            ShowWindowData newWinData = new ShowWindowData();
            newWinData.parameters = ManagerGameState.Instance.preGameState;
            ManagerGameState.Instance.CurState = GameState.GS_Game_Pause;
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_Pause, newWinData);
        };

        UIEventListener.Get(mGamePause).onClick = delUIPause;

        // Starting is allowed when the inventory count of item 40000 (read into missileCount) is
        // positive, or when AttackTable reports a military selected for the current level.
        // Otherwise the click does nothing.
        UIEventListener.Get(mGameStart).onClick = delegate
        {
            int missileCount = ModelBattlefield.Instance.modelInventory.GetCount(40000);
            if (missileCount > 0 || AttackTable.IsSelectMilitary(LevelManager.Instance.curLevel))
            {
                StartGame();
            }
        };

        // Toggles fast-forward and swaps the button sprite to match. It also sets CurState to
        // GS_Game_Play, so the toggle resumes play as well.
        UIEventListener.Get(mGameSpeedUp).onClick = delegate
        {
            mCurSpeedUpState = !mCurSpeedUpState;
            UIButton btn = mGameSpeedUp.GetComponent<UIButton>();
            if(mCurSpeedUpState)
            {
                btn.normalSprite = "speed_02";
            }
            else
            {
                btn.normalSprite = "speed_01";
            }
            ManagerGameState.Instance.SpeedUp = mCurSpeedUpState;
            ManagerGameState.Instance.CurState = GameState.GS_Game_Play;
        };
    }

    /// <summary>
    /// _sub is the stamina deducted and _max is the stamina that must be on hand. For example,
    /// Consume 5 and AddConsume 3 require 8, and 5 is deducted, so at least 3 remains.
    /// </summary>
    public void StartGame()
    {
        TemplateCastleMap stagemap = CsvManager.Instance.GetData<TemplateCastleMap>(ModelBattlefield.Instance.curStageId);
        int _sub = stagemap.Consume;
        int _max = stagemap.Consume + stagemap.AddConsume;
        // When an activity manager exists, the activity's "stamina" and "staminaByWin" values
        // replace the stage values. Only the non-activity path reports LevelBegin, with the
        // 1-based level number.
        if (ManagerActivity.Instance)
        {
            _sub = ActivityConfig.Instance().getInt(ManagerGameState.Instance.ActivityId,
                ManagerGameState.Instance.ActivityLevel, "stamina");
            _max = _sub + ActivityConfig.Instance().getInt(ManagerGameState.Instance.ActivityId,
                ManagerGameState.Instance.ActivityLevel, "staminaByWin");
        }
        else
        {
            CallDeviceAPI.GetInStance().LevelBegin((LevelManager.Instance.curLevel +1).ToString());
        }

        int staminaKey = (int)InventoryID.IID_CostItem_Crystal;
        int toolsStrength = PlayerPrefs.GetInt(staminaKey.ToString(), 0);
        // With too little stamina, the code raises StaminaExchange and returns before any state
        // changes, so the HUD stays in pre-battle mode.
        if (toolsStrength < _max)
        {
            NotifyManager.RaiseEvent(EventTypes.StaminaExchange, StaminaConfig.Instance().getInt("staminaCount"));
            return;
        }
        toolsStrength = toolsStrength - _sub;
        PlayerPrefs.SetInt(staminaKey.ToString(), toolsStrength);


        // From here the HUD moves to battle mode. Speed-up is shown and reset to normal speed, and
        // the missile panel, attack selector, start button and level badge are hidden.
        mCountdownTime = stagemap.Countdown;
        mGameSpeedUp.SetActive(true);
        mCurSpeedUpState = false;
        mGameSpeedUp.GetComponent<UIButton>().normalSprite = "speed_01";
        ManagerGameState.Instance.SpeedUp = mCurSpeedUpState;
        ManagerGameState.Instance.CurState = GameState.GS_Game_Play;
        ManagerGameState.Instance.IsBattle = true;
        mMissleContainer.SetActive(false);
        AttackSelect.Hide();
        AttackTable.GameStart();
        mBossHpBar.gameObject.SetActive(true);
        mGameStart.SetActive(false);
        mNeedLevel.transform.parent.gameObject.SetActive(false);

        NotifyManager.RaiseEvent(EventTypes.StartGame, LevelManager.Instance.curLevel);
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowShowMode = UIWindowShowMode.HideOther;
    }

    /// <summary>
    /// Handed to AttackTable through SetRemoveItemFun, so removing an item from the table also
    /// cancels its selection in AttackSelect.
    /// </summary>
    public void RemoveAttackItem(int index)
    {
        AttackSelect.CancenlSelect(index);
    }

    public override void ShowWindow(object data
        = null)
    {
        base.ShowWindow(data);
        mGameSpeedUp.SetActive(false);
        isShowedCountDown = false;
        this.mGameGold.Init(PlayerPrefs.GetInt(((int)PlayerPrefsKeys.MONEY_KEY).ToString(), 0));
        AttackTable.Init(ModelBattlefield.Instance.modelInventory);
        AttackTable.SetRemoveItemFun(RemoveAttackItem);
        AttackSelect.Init(ModelBattlefield.Instance.modelInventory);
        mGameTarget.Init(ModelBattlefield.Instance.modelInventory);
        mGameTarget.gameObject.SetActive(true);
        TemplateCastleMap stagemap = CsvManager.Instance.GetData<TemplateCastleMap>(ModelBattlefield.Instance.curStageId);
        // The stamina figure shown here is computed the same way as _max in StartGame, including
        // the activity override.
        int _max = stagemap.Consume + stagemap.AddConsume;
        if (ManagerActivity.Instance)
        {
            //点击活动中的关卡入口
            _max = ActivityConfig.Instance().getInt(ManagerGameState.Instance.ActivityId,
                ManagerGameState.Instance.ActivityLevel, "stamina");
            _max = _max + ActivityConfig.Instance().getInt(ManagerGameState.Instance.ActivityId,
                ManagerGameState.Instance.ActivityLevel, "staminaByWin");
        }
        mNeedEnergy.text = _max.ToString();
        // The required level comes from the first entry the dictionary enumerator yields. When the
        // room group has no data, the label shows "1".
        Dictionary<int, RoomDatas> dicRooms = CsvDoubleKeyManager.Instance.GetDataByType<RoomDatas>(stagemap.RoomGroupId);
        if (dicRooms != null)
        {
            var dictEnum = dicRooms.GetEnumerator();
            dictEnum.MoveNext();
            var curItem = dictEnum.Current;
            mNeedLevel.text = curItem.Value.RoomLevel.ToString();
        }
        else
        {
            mNeedLevel.text = "1";
        }
        // The level badge is shown only while a ManagerBattlefield instance exists.
        mNeedLevel.transform.parent.gameObject.SetActive(ManagerBattlefield.Instance != null);


        // Links the selector to the table so selections in AttackSelect work against this window's
        // AttackTable.
        AttackSelect.table = AttackTable;

        mCountdown.gameObject.SetActive(false);
        mGameStart.SetActive(true);
        mGold.Init(ModelBattlefield.Instance.modelGold, SourceTypes.Gold);
        mBossHpBar.gameObject.SetActive(false);
        int bossId = ModelBattlefield.Instance.waveModel.GetBossId();
        TemplateMilitary tempMil = CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(bossId, 1);
        // The boss bar starts full: the boss's level-1 Durable is passed as both current and
        // total.
        mBossHpBar.InitBoosBar(tempMil.Durable, tempMil.Durable, tempMil.WalkSpeed);
        int missileCount = ModelBattlefield.Instance.modelInventory.GetCount(40000);
        // With stock of item 40000, the missile panel replaces the attack selector and shows the
        // count.
        if (missileCount > 0)
        {
            AttackSelect.Hide();
            mMissleContainer.SetActive(true);
            mTextMissleCount.text = missileCount.ToString();
        }
        else
        {
            mMissleContainer.SetActive(false);
        }
        NotifyManager.RaiseEvent(EventTypes.SelectMilitary, LevelManager.Instance.curLevel);
    }

    public override void HideWindow(Action callback = null)
    {
        base.HideWindow(callback);
        AttackSelect.Hide();
    }

    public void UpdateHPBar(int curHealth, int totalHealth)
    {
        mBossHpBar.UpdateBossBar(curHealth, totalHealth);
    }

    public void HideCountdown()
    {
        mCountdown.gameObject.SetActive(false);
    }

    /// <summary>
    /// The first call per showing starts the target timer. The countdown itself starts only if it
    /// isn't already active and StartGame has set a non-zero time.
    /// </summary>
    public void ShowCountdown()
    {
        if(isShowedCountDown)
        {
            return;
        }
        isShowedCountDown = true;
        mGameTarget.BeginTimer();
        if (mCountdown.gameObject.activeSelf || mCountdownTime == 0)
        {
            return;
        }
        mCountdown.gameObject.SetActive(true);
        mCountdown.StartCount(mCountdownTime);
    }

    /// <summary>
    /// Takes a decimal string. int.Parse throws on anything non-numeric.
    /// </summary>
    public string GameGold
    {
        set { mGameGold.SetCount(int.Parse(value)); }
    }
}

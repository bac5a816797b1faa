/*
 * Controls a normal battle scene from start to finish. Awake needs ModelBattlefield.Instance to
 * exist already, because it reads the stage's reward data into modelVictory. The tutorial path
 * runs through isGuide: GameOver plays the comic instead of showing results, and Update watches
 * for the comic setting GS_Game_Over. Other exits all go through Leave, which must run before
 * EnterLevel or a scene change.
 */
using UnityEngine;
using Core.Asset;

/// <summary>
/// 战斗场景的根物体（切到战斗场景时由代码创建）：Awake 时注册战斗控制器并填好本关奖励，Start 时打开选兵的 UIGame。
/// 只在战斗场景里 Instance 不为 null。isGuide 为 true（教学战斗中）时点击战场不放兵，改由 GuideMouse 放兵。
/// 离开战斗的拆除顺序同 BattleResult：DestorySelf → ReleaseCTR → Clean → ChangeSceneBegin。
/// </summary>
public class ManagerBattlefield : MonoBehaviour
{
    public static ManagerBattlefield Instance { get; private set; }

    public bool isGuide;

    void Awake()
    {
        Instance = this;
        ManagerController.Instance.InitCTR(BattlefieldContainer.FromTownContainer);
        NotifyManager.AddEventHandler(EventTypes.ReturnMap, ReturnMapHandle);
        // 奖励：每颗星 StarGold 金币；首次通关 WinDiamond 钻石、WinItem 和 WinStuff（"id;数量"）
        TemplateCastleMap map = CsvManager.Instance.GetData<TemplateCastleMap>(ModelBattlefield.Instance.curStageId);
        ModelVictory victory = ModelBattlefield.Instance.modelVictory;
        victory.starReward.reGold = map.StarGold;
        victory.winReward.reCoin = map.WinDiamond;
        // WinItem and WinStuff must each have an id and a count: "5;2" adds id 5 with count 2.
        string[] item = map.WinItem.Split(';');
        victory.winReward.rewarDict.Add(int.Parse(item[0]), int.Parse(item[1]));
        string[] stuff = map.WinStuff.Split(';');
        victory.winReward.stuff.Add(int.Parse(stuff[0]), int.Parse(stuff[1]));
    }

    void Start()
    {
        gameObject.AddComponent<BattleField>();
        ManagerGameState.Instance.CurState = GameState.GS_Select_AttackItem;
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_Game);
        // 第 0 关是教学：战斗前先放开场的 UIPreview，它说完对话再回到 UIGame；点击战场经 GuideMouse 放兵
        if (ModelBattlefield.Instance.curStageId == 1000)
        {
            isGuide = true;
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_Preview);
        }
    }

    /// <summary>
    /// 教学的漫画放完（AniEnd 置 GS_Game_Over）：记下第 0 关（星级 0，下一关随之开放），显示结束画面，由它回到地图。
    /// </summary>
    void Update()
    {
        if (isGuide && ManagerGameState.Instance.CurState == GameState.GS_Game_Over)
        {
            // Cleared first, so this runs only once per tutorial.
            isGuide = false;
            PlayerPrefs.SetInt("0", 0);
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_PreviewEnd);
        }
    }

    void OnDestroy()
    {
        NotifyManager.RemoveEventHandler(EventTypes.ReturnMap, ReturnMapHandle);
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void ReturnMapHandle(params object[] param)
    {
        ReturnUILevel();
    }

    /// <summary>
    /// 战斗结束：教学放漫画；胜利且首次通关解锁了兵种时先显示解锁界面（它的按钮再打开结算），否则直接结算。
    /// </summary>
    public void GameOver(bool win)
    {
        ModelBattlefield.Instance.modelVictory.IsSuccess = win;
        // 教学：暂停，从头放漫画 UIManhua2（它的动画放完调用 AniEnd）
        if (isGuide)
        {
            ManagerGameState.Instance.CurState = GameState.GS_Game_Pause;
            UITweener comic = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Guidance15).GetComponentInChildren<UITweener>();
            comic.ResetToBeginning();
            comic.PlayForward();
            return;
        }
        ManagerGameState.Instance.CurState = GameState.GS_Game_Over;
        int level = LevelManager.Instance.curLevel;
        // The unlock screen can appear only on a win in general mode at the current normal level,
        // which means a first clear.
        if (win && UILevelWindow.IsGeneral() && level == LevelManager.Instance.GetNormalAcLevel())
        {
            foreach (var item in CsvDoubleKeyManager.Instance.GetCsv<TemplateMilitary>())
            {
                // 通过第 level+1 关后，解锁要求为第 level+2 关的兵种解锁
                if (item.Value[1].unlockNeedLv == level + 2)
                {
                    ((UIUnlock)UIManager.GetInstance().ShowWindow(WindowID.WindowID_Unlock)).SetIcon(item.Key.ToString());
                    // Only the first matching troop is shown.
                    return;
                }
            }
        }
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_Result);
    }

    public void ReturnUILevel()
    {
        Leave();
        NotifyManager.RaiseEvent(EventTypes.ChangeSceneBegin, SceneNames.SceneLevel, "Level");
    }

    void Leave()
    {
        ModelBattlefield.Instance.DestorySelf();
        ManagerController.Instance.ReleaseCTR(BattlefieldContainer.FromTownContainer);
        AssetPrefabFactory.Instance.Clean();
        ManagerGameState.Instance.CurState = GameState.GS_Battle_Pre;
    }

    /// <summary>
    /// 下一关：同地图上点下一关，未满足解锁条件时显示解锁条件界面。
    /// </summary>
    public void NextLevel()
    {
        int stageId = ModelBattlefield.Instance.curStageId + 1;
        // curLevel is advanced before the lock check, so it also changes when the lock screen is
        // shown.
        LevelManager.Instance.curLevel++;
        if (!LevelManager.Instance.UnlockCondition(stageId))
        {
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_LevelLock, new ShowWindowData { parameters = stageId });
            return;
        }
        Leave();
        NotifyManager.RaiseEvent(EventTypes.EnterLevel, stageId);
    }

    public void Restart()
    {
        // The id is read first because Leave clears ModelBattlefield.Instance.
        int stageId = ModelBattlefield.Instance.curStageId;
        Leave();
        NotifyManager.RaiseEvent(EventTypes.EnterLevel, stageId);
    }
}

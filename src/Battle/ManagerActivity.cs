/*
 * Runs activity battles. EnterLevel stores the activity ids, builds the battle model from the
 * configured stage and switches scenes. The new scene's Awake then registers the battle
 * controllers, and Start adds BattleField. GameOver shows the result in a message box, and leaving
 * always goes through Leave before any scene change or restart.
 */
using UnityEngine;
using Core.Asset;

/// <summary>
/// 活动战斗场景的根物体：Awake 时注册战斗控制器，Start 时打开选兵的 UIGame；只在活动战斗里 Instance 不为 null。
/// 活动关卡的体力由 ActivityConfig 给出：开始时 UIGame 扣 stamina，胜利时这里扣 staminaByWin。
/// </summary>
public class ManagerActivity : MonoBehaviour
{
    public static ManagerActivity Instance { get; private set; }

    void Awake()
    {
        // Set in Awake, so BattleField, added later in Start, already sees it.
        Instance = this;
        ManagerController.Instance.InitCTR(BattlefieldContainer.FromTownContainer);
        NotifyManager.AddEventHandler(EventTypes.ReturnMap, ReturnMapHandle);
    }

    void Start()
    {
        gameObject.AddComponent<BattleField>();
        ManagerGameState.Instance.CurState = GameState.GS_Select_AttackItem;
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_Game);
    }

    void OnDestroy()
    {
        NotifyManager.RemoveEventHandler(EventTypes.ReturnMap, ReturnMapHandle);
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// 进入活动关卡：关卡配置为 ActivityConfig 的 stageId。
    /// </summary>
    public static void EnterLevel(int activityId, int activityLevel)
    {
        ManagerGameState.Instance.ActivityId = activityId;
        ManagerGameState.Instance.ActivityLevel = activityLevel;
        // The constructor makes itself ModelBattlefield.Instance, so the new object needs no
        // reference.
        new ModelBattlefield(ActivityConfig.Instance().getInt(activityId, activityLevel, "stageId"));
        NotifyManager.RaiseEvent(EventTypes.ChangeSceneBegin, SceneNames.SceneActivity, "Battle");
    }

    void ReturnMapHandle(params object[] param)
    {
        ReturnUILevel();
    }

    /// <summary>
    /// 活动不计关卡进度：胜利扣 staminaByWin，提示胜负后回到地图。
    /// </summary>
    public void GameOver(bool win)
    {
        ModelBattlefield.Instance.modelVictory.IsSuccess = win;
        ManagerGameState.Instance.CurState = GameState.GS_Game_Over;
        if (win)
        {
            int stamina = ActivityConfig.Instance().getInt(ManagerGameState.Instance.ActivityId, ManagerGameState.Instance.ActivityLevel, "staminaByWin");
            // The amount is kept under the crystal item's id as key, and a missing key counts as
            // 0. With 10 stored and staminaByWin 3, it becomes 7.
            PlayerPrefs.SetInt(((int)InventoryID.IID_CostItem_Crystal).ToString(), PlayerPrefs.GetInt(((int)InventoryID.IID_CostItem_Crystal).ToString(), 0) - stamina);
        }
        UIManager.GetInstance().ShowMessageBox(win ? "挑战成功" : "挑战失败", "返回", delegate
        {
            UIManager.GetInstance().CloseMessageBox(null);
            ReturnUILevel();
        });
    }

    void Leave()
    {
        // The teardown order is: model handlers first, then the battle controllers, then cached
        // prefabs, then the state reset.
        ModelBattlefield.Instance.DestorySelf();
        ManagerController.Instance.ReleaseCTR(BattlefieldContainer.FromTownContainer);
        AssetPrefabFactory.Instance.Clean();
        ManagerGameState.Instance.CurState = GameState.GS_Battle_Pre;
    }

    public void ReturnUILevel()
    {
        Leave();
        NotifyManager.RaiseEvent(EventTypes.ChangeSceneBegin, SceneNames.SceneLevel, "Level");
    }

    public void Restart()
    {
        Leave();
        // Leave clears ModelBattlefield.Instance before EnterLevel builds a fresh one with the
        // stored ids.
        EnterLevel(ManagerGameState.Instance.ActivityId, ManagerGameState.Instance.ActivityLevel);
    }
}

using UnityEngine;
using Core.Asset;

/// <summary>
/// 战斗场景的根物体（切到战斗场景时由代码创建）：Awake 时注册战斗控制器，只在战斗场景里 Instance 不为 null。
/// bwm 为 true 时点击战场不放兵。
/// 离开战斗的拆除顺序同 BattleResult：DestorySelf → ReleaseCTR → Clean → ChangeSceneBegin。
/// </summary>
public class ManagerBattlefield : MonoBehaviour
{
    public static ManagerBattlefield Instance { get; private set; }

    public bool bwm;

    void Awake()
    {
        Instance = this;
        ManagerController.Instance.InitCTR(BattlefieldContainer.FromTownContainer);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void ReturnUILevel()
    {
        ModelBattlefield.Instance.DestorySelf();
        ManagerController.Instance.ReleaseCTR(BattlefieldContainer.FromTownContainer);
        AssetPrefabFactory.Instance.Clean();
        NotifyManager.RaiseEvent(EventTypes.ChangeSceneBegin, SceneNames.SceneLevel, "Level");
    }

    // 下一关、重来属于战斗流程（后续 issue），现在先回到关卡地图
    public void NextLevel()
    {
        ReturnUILevel();
    }

    public void Restart()
    {
        ReturnUILevel();
    }
}

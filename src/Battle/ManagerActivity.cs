using UnityEngine;
using Core.Asset;

/// <summary>
/// 活动战斗场景的根物体：Awake 时注册战斗控制器，只在活动战斗里 Instance 不为 null。
/// </summary>
public class ManagerActivity : MonoBehaviour
{
    public static ManagerActivity Instance { get; private set; }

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

    // 重来属于战斗流程（后续 issue），现在先拆掉战斗回到关卡地图
    public void Restart()
    {
        ModelBattlefield.Instance.DestorySelf();
        ManagerController.Instance.ReleaseCTR(BattlefieldContainer.FromTownContainer);
        AssetPrefabFactory.Instance.Clean();
        NotifyManager.RaiseEvent(EventTypes.ChangeSceneBegin, SceneNames.SceneLevel, "Level");
    }
}

/*
 * When the scene root wakes, builds the room editor for the selected level's room group and adds
 * the menu and drag components. It calls Release on the controller when destroyed.
 */
using UnityEngine;

/// <summary>
/// 房间编辑场景的根物体（切到编辑场景时由代码创建）：放上房间类型菜单（BuildingMenu）和接拖动的 BuildingDrag，
/// 注册编辑当前关卡地图的 CtrEditRoom，离开场景时释放它。
/// </summary>
public class ManagerEditRoom : MonoBehaviour
{
    public CtrEditRoom ctr;

    void Awake()
    {
        // The map key is 1000 or 2000 plus the level index, so normal level 4 reads row 1004.
        int stageId = (UILevelWindow.IsGeneral() ? 1000 : 2000) + LevelManager.Instance.curLevel;
        ctr = new CtrEditRoom(transform, CsvManager.Instance.GetData<TemplateCastleMap>(stageId).RoomGroupId);
        ctr.RegistEventHandle();
        NGUITools.AddChild(gameObject, Resources.Load<GameObject>("UserInterface/Prefab/BuildingMenu")).AddComponent<BuildingMenu>();
        gameObject.AddComponent<BuildingDrag>();
    }

    void OnDestroy()
    {
        ctr.Release();
    }
}

/*
 * Keeps one RoomDatas dictionary for a room group and a matching map from each room to its sprite
 * object, and every handler updates both so they stay in step. A select event picks or creates a
 * room, and dragging moves its view by the pointer offset from where the drag began. Drag end
 * snaps the data and the view to whole cells, and delete removes the room from both maps. Hit
 * tests use each room's EditRoomId row for its width and height.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.MVC;

/// <summary>
/// 房间编辑：编辑一张地图（RoomDatas 的一个房间组）的房间。
/// ClickBuildingIcon 选房间类型；开始拖动时点中房间就选中它，点在空地上就按选好的类型加一个房间并选中；
/// 拖动时选中的房间跟着走，松手时对齐到格子（房间左下角的格子 PosX, PosY）；Ctrl+点击删除点中的房间。
/// </summary>
public class CtrEditRoom : Controller
{
    public Dictionary<int, RoomDatas> rooms;
    public RoomDatas selected;
    public int roomType;

    Transform root;
    Dictionary<RoomDatas, GameObject> views = new Dictionary<RoomDatas, GameObject>();
    Vector3 dragFrom;

    public CtrEditRoom(Transform root, int roomGroupId)
    {
        this.root = root;
        rooms = CsvDoubleKeyManager.Instance.GetDataByType<RoomDatas>(roomGroupId);
        foreach (var room in rooms.Values)
        {
            // Builds a view for every room already in the group.
            AddView(room);
        }
    }

    void AddView(RoomDatas room)
    {
        string icon = CsvManager.Instance.GetData<TemplateEditRoom>(room.EditRoomId).iconName;
        GameObject view = new GameObject(icon);
        view.AddComponent<UISprite>().spriteName = icon;
        view.transform.parent = root;
        // One cell equals one world unit, and the view sits on the room's bottom-left cell.
        view.transform.position = new Vector3(room.PosX, room.PosY, 0);
        views.Add(room, view);
    }

    RoomDatas RoomAt(Vector3 pos)
    {
        foreach (var room in rooms.Values)
        {
            TemplateEditRoom template = CsvManager.Instance.GetData<TemplateEditRoom>(room.EditRoomId);
            // Bounds are half-open: a room at (2,3) with width 2 covers x from 2 up to, but not
            // including, 4. If rooms overlap, the first match in dictionary order wins.
            if (pos.x >= room.PosX && pos.x < room.PosX + template.width && pos.y >= room.PosY && pos.y < room.PosY + template.height)
            {
                return room;
            }
        }
        return null;
    }

    void ClickBuildingIconHandle(params object[] param)
    {
        roomType = (int)param[0];
    }

    void SelectHandle(params object[] param)
    {
        Vector3 pos = (Vector3)param[0];
        selected = RoomAt(pos);
        // If no room was hit and no type is chosen (roomType 0), nothing is selected.
        if (selected == null && roomType != 0)
        {
            int id = 1;
            // The new key is one more than the largest existing key and at least 1. For example,
            // keys 1, 2 and 5 give 6.
            foreach (int key in rooms.Keys)
            {
                id = Mathf.Max(id, key + 1);
            }
            // Flooring picks the cell under the pointer, so (3.7, -0.2) becomes (3, -1).
            selected = new RoomDatas { EditRoomId = roomType, PosX = Mathf.FloorToInt(pos.x), PosY = Mathf.FloorToInt(pos.y) };
            rooms.Add(id, selected);
            AddView(selected);
        }
        if (selected != null)
        {
            // Stores the view's starting position, since drag events give offsets from this point.
            dragFrom = views[selected].transform.position;
        }
    }

    void DragHandle(params object[] param)
    {
        if (selected != null)
        {
            // param[0] is the total offset since the drag began, not a per-frame step.
            views[selected].transform.position = dragFrom + (Vector3)param[0];
        }
    }

    void DragEndHandle(params object[] param)
    {
        if (selected != null)
        {
            Vector3 pos = views[selected].transform.position;
            // Rounds to the nearest cell, so 2.4 gives 2 and 2.6 gives 3. The view is then snapped
            // to the same cell.
            selected.PosX = Mathf.RoundToInt(pos.x);
            selected.PosY = Mathf.RoundToInt(pos.y);
            views[selected].transform.position = new Vector3(selected.PosX, selected.PosY, 0);
        }
    }

    void DeleteHandle(params object[] param)
    {
        RoomDatas room = RoomAt((Vector3)param[0]);
        if (room == null)
        {
            return;
        }
        // Searches by value because only the room object is known. It breaks right after Remove,
        // so enumeration does not continue over a changed dictionary.
        foreach (var item in rooms)
        {
            if (item.Value == room)
            {
                rooms.Remove(item.Key);
                break;
            }
        }
        Object.Destroy(views[room]);
        views.Remove(room);
        // Clears the selection so later drags do not reach the destroyed view.
        if (selected == room)
        {
            selected = null;
        }
    }

    /// <summary>
    /// Subscribes all five editor events. ManagerEditRoom calls this after construction and calls
    /// Release when destroyed.
    /// </summary>
    public override void RegistEventHandle()
    {
        AddEventHandler(EditorEvents.ClickBuildingIcon, ClickBuildingIconHandle);
        AddEventHandler(EditorEvents.EditSelectBuiding, SelectHandle);
        AddEventHandler(EditorEvents.EditDragBuiding, DragHandle);
        AddEventHandler(EditorEvents.EditDragEnd, DragEndHandle);
        AddEventHandler(EditorEvents.EditDeleteBuiding, DeleteHandle);
    }
}

/// <summary>
/// 房间表，双键：房间组id × 房间id
/// </summary>
public class RoomDatas
{
    public int RoomLevel;
    // 房间里的建筑（TemplateEditRoom id）和它左下角的格子
    public int EditRoomId;
    public int PosX;
    public int PosY;
}

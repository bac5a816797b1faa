/// <summary>
/// 房间表，双键：房间组id × 房间id
/// </summary>
public class RoomDatas
{
    public int RoomLevel;
}

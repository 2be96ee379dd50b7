/// <summary>
/// 当前房间
/// </summary>
public static class Room
{
    public static CurrRoomInfo currRoomInfo = new CurrRoomInfo();
}

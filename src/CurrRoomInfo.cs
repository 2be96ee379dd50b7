/// <summary>
/// 房间信息 (2_11)
/// </summary>
public class CurrRoomInfo
{
    public int coinType;  //显示哪种币: 5, 6, 其他 = 0
}

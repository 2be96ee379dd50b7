/// <summary>
/// 当前桌子: 四个玩家按逻辑位置 (0 = 自己), 自己的座位, 桌子设置.
/// </summary>
public static class Desk
{
    public static Player[] Players = new Player[4];
    public static byte MySite = 0;
    public static int DeskType = 0;  //0 = 自由场, 其他 = 房间的桌子
    public static int DeskPwd = 0;
    public static int BaseRate = 0;
    public static bool Seated = false; //坐下 (3_2 类型 4) 到离开 (类型 3)

    static Desk()
    {
        // The static constructor fills all four slots, so Players[i] is never null. PlayerIndex is
        // the logical position.
        for (byte i = 0; i < 4; i++)
        {
            Players[i] = new Player();
            Players[i].PlayerIndex = i;
        }
    }

    public static byte GetMySiteID()
    {
        return MySite;
    }

    /// <summary>
    /// 服务器座位号转逻辑位置, 自己是 0
    /// </summary>
    public static byte GetPlayerIndexBySiteId(byte site)
    {
        // With MySite 2, site 2 gives 0, 3 gives 1, 0 gives 2 and 1 gives 3. The +4 keeps the
        // value non-negative before the modulo.
        return (byte)((site - MySite + 4) % 4);
    }

    /// <summary>
    /// 坐在房间的桌子上 (DeskType != 0); 自由场一局后不算在桌上
    /// </summary>
    public static bool IsInDesk()
    {
        return Seated && DeskType != 0;
    }
}

public static class GameSDK
{
    /// <summary>
    /// VIP 等级: 每 1000 coin6 一级, 最高 24
    /// </summary>
    public static int GetVIPLevel(long coin6)
    {
        long lv = coin6 / 1000;
        return lv > 24 ? 24 : (int)lv;
    }

    /// <summary>
    /// 皇冠等级: 五级一个
    /// </summary>
    public static int GetVipLevelByCoin6(long coin6)
    {
        return GetVIPLevel(coin6) / 5;
    }
}

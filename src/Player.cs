/// <summary>
/// 桌上的一个玩家
/// </summary>
public class Player
{
    public byte PlayerIndex;  //逻辑位置
    public byte State;        //PlayerState
    public byte SoundID;
    public string Nick;
    public int Uid;
    public long m_Coin0;
    public long m_Coin5;
    public long m_Coin6;
    public string HeadImgName;

    /// <summary>
    /// 昵称最多 6 个字
    /// </summary>
    public string shortNick
    {
        // A null Nick throws here; an eight-character nick shows its first six characters.
        get { return Nick.Length > 6 ? Nick.Substring(0, 6) : Nick; }
    }

    public long GetCoin(int coinType)
    {
        // Coin type 5 or 6 picks its own balance; any other value falls back to m_Coin0.
        if (coinType == 5)
        {
            return m_Coin5;
        }
        if (coinType == 6)
        {
            return m_Coin6;
        }
        return m_Coin0;
    }
}

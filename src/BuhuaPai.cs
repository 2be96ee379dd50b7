/// <summary>
/// 补花/皮子/癞子杠的牌: 每家8张 (牌名 hua座位_序号).
/// </summary>
public class BuhuaPai : PaiArr
{
    void Start()
    {
        MakePai("hua", 8);
    }

    public void ShowOper(byte seat, PaiOper oper, byte pai)
    {
        SetPai(Free(seat), pai, true);
    }
}

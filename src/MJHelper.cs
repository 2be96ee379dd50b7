/*
 * Tracks seat 0's concealed tile values and pengs and lists the operations it may make in the
 * shared static Opers and OperPais. Each Check method first runs Clear, which empties both lists
 * and records huPai, adds any peng or gang candidates, and then calls SendMsg_4_22. When the
 * server answers, AskHuCallBack appends a hu entry for huPai and has UIOperHelper re-check. hands
 * and pengs belong to the instance; Opers, OperPais and huPai are shared by all instances.
 */
using System.Collections.Generic;

/// <summary>
/// 记自己 (座位0) 的暗牌和碰, 算能做的操作. 操作放在 Opers, 它关心的牌放在 OperPais (同下标),
/// UIOperHelper 读这两个.
/// </summary>
public class MJHelper
{
    public static List<PaiOper> Opers = new List<PaiOper>();
    public static List<byte> OperPais = new List<byte>();
    // 上次检查关心的牌, 服务器说能胡时用
    private static byte huPai = 0;

    private List<byte> hands = new List<byte>();
    private List<byte> pengs = new List<byte>();

    public void Init()
    {
        hands.Clear();
        pengs.Clear();
        Clear(0);
    }

    // 每种操作离开手牌的张数
    public static int OperCount(PaiOper oper)
    {
        // A bgang takes one tile because the other three already sit in the peng; hu and any other
        // operation give 0.
        switch (oper)
        {
            case PaiOper.OPER_PENG:
                return 2;
            case PaiOper.OPER_MGANG:
                return 3;
            case PaiOper.OPER_AGANG:
                return 4;
            case PaiOper.OPER_CHUPAI:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_BUHUA:
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
                return 1;
        }
        return 0;
    }

    public void AddPai(List<byte> tiles)
    {
        hands.AddRange(tiles);
    }

    public void AddPai(PaiOper oper, byte pai)
    {
        // The operation is ignored; the tile just joins hands.
        hands.Add(pai);
    }

    public void Oper(PaiOper oper, byte pai)
    {
        // Each pass removes one copy; a value that is not there is skipped. Example: an mgang of 5
        // removes three 5s.
        for (int i = 0; i < OperCount(oper); i++) { hands.Remove(pai); }
        Peng(oper, pai);
    }

    void Peng(PaiOper oper, byte pai)
    {
        if (oper == PaiOper.OPER_PENG) { pengs.Add(pai); }
        // A bgang turns the peng into a gang, so it is no longer offered for bgang.
        if (oper == PaiOper.OPER_BGANG) { pengs.Remove(pai); }
    }

    static void Clear(byte pai)
    {
        Opers.Clear();
        OperPais.Clear();
        huPai = pai;
    }

    static void Add(PaiOper oper, byte pai)
    {
        Opers.Add(oper);
        OperPais.Add(pai);
    }

    int Count(byte pai)
    {
        int n = 0;
        foreach (byte b in hands)
        {
            if (b == pai) { n++; }
        }
        return n;
    }

    // 别家打出的牌
    public void CheckOper(Majiang discard, bool haidilaoqian)
    {
        byte pai = discard.PaiVal;
        Clear(pai);
        // Example: three 7s in hand and a 7 discarded offer both peng and mgang, unless
        // haidilaoqian.
        if (Count(pai) >= 2) { Add(PaiOper.OPER_PENG, pai); }
        if ((Count(pai) >= 3) && !haidilaoqian) { Add(PaiOper.OPER_MGANG, pai); }
        GameMsg.Self.SendMsg_4_22();
    }

    // 抢杠: tile 是别家补杠加上的那张, 已被摸牌收起时为 null
    public void CheckOperQG(Majiang tile)
    {
        Clear((tile != null) ? tile.PaiVal : (byte)0);
        GameMsg.Self.SendMsg_4_22();
    }

    // 自己摸牌后, pai 0 = 没有新摸的牌
    public void CheckOperZimo(byte pai, bool haidilaoqian)
    {
        CheckOperNoHu(haidilaoqian);
        // CheckOperNoHu cleared huPai to 0, so the drawn tile is set after it.
        huPai = pai;
        GameMsg.Self.SendMsg_4_22();
    }

    public void CheckHaidinao(byte pai)
    {
        Clear(pai);
        GameMsg.Self.SendMsg_4_22();
    }

    // 只看暗杠和补杠, 不问胡
    public void CheckOperNoHu(bool haidilaoqian)
    {
        Clear(0);
        if (haidilaoqian) { return; }
        foreach (byte b in hands)
        {
            // The Contains check adds each concealed gang once; without it four 9s would be listed
            // four times.
            if ((Count(b) == 4) && !OperPais.Contains(b)) { Add(PaiOper.OPER_AGANG, b); }
        }
        foreach (byte b in pengs)
        {
            if (hands.Contains(b)) { Add(PaiOper.OPER_BGANG, b); }
        }
    }

    // 服务器回 4_22: 不为 0 就能胡
    public static void AskHuCallBack(byte opertate)
    {
        if (opertate != 0)
        {
            // Hu is appended after any peng or gang entries already listed.
            Add(PaiOper.OPER_HU, huPai);
            UIOperHelper.Self.CheckOper(UIOperHelper.Self.OnDiscard);
        }
    }

    public void ReConncet(List<byte> laizi, List<byte> pizi, List<byte> mypai, List<byte> melds, List<PaiOper> opers)
    {
        GameRun.Self.LaiziArr = laizi;
        // hands gets its own copy of mypai.
        hands = new List<byte>(mypai);
        pengs.Clear();
        // Melds are replayed in order, so a peng upgraded by a later bgang leaves pengs again.
        for (int i = 0; i < melds.Count; i++) { Peng(opers[i], melds[i]); }
        Clear(0);
    }
}

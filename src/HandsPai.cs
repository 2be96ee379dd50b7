/*
 * Keeps four hands of 14 tiles each and shows them by setting Visible, TurnRound and values. After
 * Start, indexes 0 to 12 are positions 1 to 13 and index 13 is the drawn-tile slot. Pack lays a
 * value list into one hand and is shared by sorting, revealing and reconnect. Seat 0's tiles face
 * up; the other seats' are face down until Daopai.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 四家手牌, 每家14个位置: 1..13 手牌, 0 摸进来的那张. pais[seat] 按 1..13, 0 的顺序放
/// (牌名 hand座位_位置). 只有自己 (0) 的牌有值, 别家的扣着.
/// </summary>
public class HandsPai : PaiArr
{
    void Start()
    {
        MakePai("hand", 14);
        for (int i = 0; i < 4; i++)
        {
            // The tile at index 0 moves to the end, so index 13 becomes the drawn-tile slot.
            pais[i].Add(pais[i][0]);
            pais[i].RemoveAt(0);
        }
    }

    public List<Majiang> MyPaiArr
    {
        get { return pais[0]; }
    }

    // 手里多一张要打
    public bool CanChupai
    {
        // Example: 14 shown tiles, or 11 after one peng, give 2 and mean a discard is due.
        get { return Shown(0).Count % 3 == 2; }
    }

    List<Majiang> Shown(int seat)
    {
        List<Majiang> list = new List<Majiang>();
        foreach (Majiang mj in pais[seat])
        {
            if (mj.Visible) { list.Add(mj); }
        }
        return list;
    }

    void Show(int seat, Majiang mj)
    {
        mj.Visible = true;
        mj.TurnRound = seat != 0;
    }

    // 值放进 1..13, 再 0
    public void SetPlayerHandsPai(int seat, List<byte> tiles)
    {
        // Value i lands on index i: the first 13 on positions 1 to 13, a fourteenth on the drawn
        // slot.
        for (int i = 0; i < tiles.Count; i++)
        {
            pais[seat][i].PaiVal = tiles[i];
            setLaiziFlgToPai(pais[seat][i]);
        }
    }

    public void Fapai(int seat, int slot, int n)
    {
        for (int i = 0; i < n; i++)
        {
            // slot uses position numbers: slot 1 maps to index 0 and slot 0 to index 13. Example:
            // slot 1, n 4 shows indexes 0 to 3.
            Show(seat, pais[seat][(slot + i + 13) % 14]);
        }
    }

    // slide 只是动画
    public void SortHandsPai(int seat, bool slide)
    {
        List<byte> vals = new List<byte>();
        foreach (Majiang mj in Shown(seat)) { vals.Add(mj.PaiVal); }
        // Only seat 0 is sorted; the other hands keep their shown order.
        if (seat == 0) { vals.Sort(); }
        Pack(seat, vals);
    }

    // 从 1 起放满, 还要打一张时 (n % 3 == 2) 最后一张放 0
    void Pack(int seat, List<byte> vals)
    {
        int n = vals.Count;
        // Examples: n 14 gives m 13, indexes 0 to 12 get vals[0..12] and index 13 gets vals[13]; n
        // 13 hides index 13; n 11 shows indexes 0 to 9, hides 10 to 12, and puts vals[10] on index
        // 13.
        int m = (n % 3 == 2) ? n - 1 : n;
        for (int i = 0; i < 14; i++)
        {
            int k = (i < 13) ? i : m;
            bool show = (i < 13) ? (i < m) : (m < n);
            SetPai(pais[seat][i], show ? vals[k] : (byte)0, show);
            pais[seat][i].TurnRound = seat != 0;
        }
    }

    public void Qipai(int seat, PaiOper oper, byte pai)
    {
        // The drawn tile always goes to index 13; only seat 0 gets its value and laizi flag.
        Majiang mj = pais[seat][13];
        Show(seat, mj);
        if (seat == 0)
        {
            mj.PaiVal = pai;
            setLaiziFlgToPai(mj);
        }
    }

    public void Chupai(int seat, byte val)
    {
        HidePai(seat, val, 1);
    }

    public void HideOperPai(int seat, PaiOper oper, byte pai)
    {
        HidePai(seat, pai, MJHelper.OperCount(oper));
    }

    // n 张离开手牌: 自己的是该值的 (先找 0 位), 别家的随便哪张
    void HidePai(int seat, byte val, int n)
    {
        for (int i = 0; i < n; i++)
        {
            // The search runs from index 13 down, so the drawn slot is tried first; for other
            // seats the highest visible index goes. A pass that finds nothing hides nothing.
            for (int j = 13; j >= 0; j--)
            {
                Majiang mj = pais[seat][j];
                if (mj.Visible && ((seat != 0) || (mj.PaiVal == val)))
                {
                    mj.Visible = false;
                    break;
                }
            }
        }
    }

    public void PlayerHu(int seat)
    {
        foreach (Majiang mj in Shown(seat)) { mj.To3D = true; }
    }

    // 赢家手牌亮出这些值, lastpai 放 0 位
    public void SetPlayerLeftPai(int winner, List<byte> tiles, byte lastpai)
    {
        Pack(winner, tiles);
        // Whatever Pack placed on index 13 is replaced; lastpai 0 hides that slot.
        SetPai(pais[winner][13], lastpai, lastpai > 0);
    }

    // 每家剩下的牌 (没发来的家为 null)
    public void SetLeftPai(List<byte>[] arr)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i] != null) { Pack(i, arr[i]); }
        }
    }

    public void playhuDaoPaiAnim(int idx)
    {
        Daopai(idx);
    }

    // 除 idx 外每家倒牌, 10 = 全部
    public void PlayDaoPaiAnim(int idx)
    {
        for (int i = 0; i < 4; i++)
        {
            if (i != idx) { Daopai(i); }
        }
    }

    void Daopai(int seat)
    {
        foreach (Majiang mj in pais[seat])
        {
            mj.Daopai = true;
            mj.TurnRound = false;
        }
    }

    public void ReConncet(byte[] counts, List<byte> mypai)
    {
        for (int i = 0; i < 4; i++)
        {
            // Other seats get counts[i] zero values, so their tiles show but carry no value.
            List<byte> vals = new List<byte>(new byte[counts[i]]);
            if (i == 0)
            {
                vals = new List<byte>(mypai);
                vals.Sort();
            }
            Pack(i, vals);
        }
    }

    public void SetLaiziFlg(int seat)
    {
        foreach (Majiang mj in pais[seat]) { setLaiziFlgToPai(mj); }
    }

    public Majiang GetMyHandRandomPai()
    {
        List<Majiang> list = Shown(0);
        return list[Random.Range(0, list.Count)];
    }
}

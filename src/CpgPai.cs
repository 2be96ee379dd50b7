/*
 * Draws each seat's melds as four groups of four tiles and records which operation each group
 * holds. ShowOper goes through Add, which picks a group, and Meld, which writes the values,
 * visibility and face-down flags and stores the operation in opers. A group counts as free while
 * its first tile is hidden, so opers and the tiles' Visible state together decide where the next
 * meld goes and which peng a bgang upgrades. ReConnect clears every group and replays the melds,
 * and SetLeftPai later turns concealed gangs face up.
 */
using System.Collections.Generic;

/// <summary>
/// 碰杠: 每家4组, 每组4张, 第 m 组是 pais[seat][m * 4 .. m * 4 + 3] (牌名 cpg座位_序号).
/// </summary>
public class CpgPai : PaiArr
{
    // 每组是什么操作
    private PaiOper[,] opers = new PaiOper[4, 4];

    void Start()
    {
        MakePai("cpg", 16);
    }

    public void ShowOper(byte seat, PaiOper oper, byte pai)
    {
        int m = Add(seat, oper, pai);
        // 补杠加上的那张开着, 别家能抢杠胡
        if (oper == PaiOper.OPER_BGANG) { Open(pais[seat][m * 4 + 3], seat); }
        // A peng gets no score display; every other operation is passed on to showUserFen with the
        // current play from UISuanfen.
        if (oper != PaiOper.OPER_PENG)
        {
            showUserFen.Self.ShowOper(oper, seat, UISuanfen.Self.CurrOptPlay);
        }
    }

    // 补杠用这家碰的那组, 否则第一个空组
    int Add(int seat, PaiOper oper, byte pai)
    {
        int m = -1;
        // The loop runs from group 3 down to 0, so the lowest hidden group is the last one
        // assigned, while a peng matching a bgang stops the loop at once. Example: groups 0 and 1
        // visible, 2 and 3 hidden, oper peng: m becomes 3, then 2.
        for (int i = 3; i >= 0; i--)
        {
            Majiang mj = pais[seat][i * 4];
            if (!mj.Visible)
            {
                m = i;
            }
            else if ((oper == PaiOper.OPER_BGANG) && (opers[seat, i] == PaiOper.OPER_PENG) && (mj.PaiVal == pai))
            {
                m = i;
                break;
            }
        }
        Meld(seat, m, oper, pai);
        return m;
    }

    // 碰3张, 杠4张, 暗杠前三张扣着; OPER_NULL 收起这组
    void Meld(int seat, int m, PaiOper oper, byte pai)
    {
        opers[seat, m] = oper;
        for (int k = 0; k < 4; k++)
        {
            Majiang mj = pais[seat][m * 4 + k];
            // The first three tiles are shown for any real operation, the fourth only for gangs;
            // OPER_NULL hides all four with value 0.
            SetPai(mj, pai, (oper != PaiOper.OPER_NULL) && ((k < 3) || (oper != PaiOper.OPER_PENG)));
            // Only a concealed gang turns its first three tiles face down, so its fourth tile
            // stays face up.
            mj.TurnRound = (oper == PaiOper.OPER_AGANG) && (k < 3);
        }
    }

    // 暗杠的组号
    public List<byte> GetAngangIndex(int idx)
    {
        List<byte> list = new List<byte>();
        for (byte m = 0; m < 4; m++)
        {
            // The Visible check keeps groups that were cleared back to hidden out of the list.
            if ((opers[idx, m] == PaiOper.OPER_AGANG) && pais[idx][m * 4].Visible) { list.Add(m); }
        }
        return list;
    }

    public void ReConnect(List<byte>[] tiles, List<PaiOper>[] opArr)
    {
        for (int i = 0; i < 4; i++)
        {
            // All four groups are cleared first so Add sees them as free; tiles[i][j] and
            // opArr[i][j] are paired by index.
            for (int m = 0; m < 4; m++) { Meld(i, m, PaiOper.OPER_NULL, 0); }
            for (int j = 0; j < tiles[i].Count; j++) { Add(i, opArr[i][j], tiles[i][j]); }
        }
    }

    // 暗杠按顺序亮出这些值 (没发来的家为 null)
    public void SetLeftPai(List<byte>[] arr)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i] == null) { continue; }
            List<byte> angang = GetAngangIndex(i);
            // The k-th concealed gang, in group order, gets arr[i][k]; any extra values or extra
            // gangs are left as they are.
            for (int k = 0; (k < angang.Count) && (k < arr[i].Count); k++)
            {
                for (int j = 0; j < 4; j++)
                {
                    Majiang mj = pais[i][angang[k] * 4 + j];
                    SetPai(mj, arr[i][k], true);
                    mj.TurnRound = false;
                }
            }
        }
    }
}

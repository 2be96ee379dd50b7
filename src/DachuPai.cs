/*
 * Keeps each seat's row of discarded tiles. Chupai puts the value on the seat's next free tile and
 * calls Open on it. Hide and Mid2Desk work on CurrDachupai, the tile that was discarded last, and
 * ReConncet rebuilds every row from lists.
 */
using System.Collections.Generic;

/// <summary>
/// 打出的牌: 每家一排30张 (牌名 out座位_序号).
/// </summary>
public class DachuPai : PaiArr
{
    void Start()
    {
        MakePai("out", 30);
    }

    public void Chupai(byte seat, byte val)
    {
        Majiang mj = Free(seat);
        SetPai(mj, val, true);
        Open(mj, seat);
    }

    public void Mid2Desk()
    {
        CurrDachupai = null;
        EffectHelper.Self.HideCurrDachu();
    }

    // 打出的牌被碰杠走了 (暗杠时没有打出的牌)
    public void Hide()
    {
        if (CurrDachupai != null) { CurrDachupai.Visible = false; }
        Mid2Desk();
    }

    // seat < 4: 那家最后打的一张还开着
    public void ReConncet(List<byte>[] rows, byte seat)
    {
        // The current-discard marker is cleared before the rows are rewritten.
        Mid2Desk();
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < pais[i].Count; j++)
            {
                // Tiles past the end of rows[i] are hidden and set to 0.
                bool show = j < rows[i].Count;
                SetPai(pais[i][j], show ? rows[i][j] : (byte)0, show);
            }
        }
        // Any seat of 4 or more leaves no discard open.
        if (seat < 4) { Open(GetFarPai(seat), seat); }
    }
}

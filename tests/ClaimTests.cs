/*
 * Exercises claiming and melding from seat 0's point of view. A Table harness feeds server frames
 * in with Send, advances time with Run, and exposes the tiles, buttons and frames the client sent
 * back. Act and Draw wrap 4_21 and 4_20 frames and add a fixed run time. Click presses a
 * UI/OperHelper button and decodes the newest 4_21 frame it produced. Discarded builds the common
 * scene in which seat 3 discards into the fixed hand. The last test calls MJHelper directly and
 * reads its static Opers and OperPais lists.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ClaimTests
{
    // seat 0's hand: three 1s, two 2s, three 3s, singles
    static byte[] hand = { 1, 1, 1, 2, 2, 3, 3, 3, 4, 5, 6, 7, 8, 9 };

    /// <summary>
    /// Sends seat, operation and tile as bytes with a zero fourth byte, then runs 0.2 seconds so
    /// the asserts see the table after that interval.
    /// </summary>
    static void Act(Table t, int seat, PaiOper oper, int pai)
    {
        t.Send(4, 21, (byte)seat, (byte)oper, (byte)pai, (byte)0);
        t.Run(0.2f);
    }

    /// <summary>
    /// Unlike Act, the operation and the wall count go out as ints, and the run is longer at 0.5
    /// seconds.
    /// </summary>
    static void Draw(Table t, int seat, PaiOper oper, int pai, int left)
    {
        t.Send(4, 20, (byte)seat, (int)oper, (byte)pai, left);
        t.Run(0.5f);
    }

    // 4_22: seat 0 may win
    static void May(Table t)
    {
        t.Send(4, 22, (byte)0, (byte)1, 0L, 0L, 0L);
    }

    // clicks a button, returns the 4_21 it sent: operation and tile
    static string Click(Table t, string butt)
    {
        // n is the position this click's frame should take, so index n - 1 picks the new frame and
        // skips every 4_21 sent earlier.
        int n = t.Sent(4, 21).Count + 1;
        GameObject.Find("UI/OperHelper").SendMessage("sm_click_" + butt);
        MessageDate m = t.Sent(4, 21, n)[n - 1];
        // Skips the leading seat byte; the next two bytes are formatted as "OPER_name tile", e.g.
        // "OPER_PENG 1".
        m.ReadByte();
        return (PaiOper)m.ReadByte() + " " + m.ReadByte();
    }

    /// <summary>
    /// The order matters: DiscardOffersClaimsAndClicksSendThem pairs butts[i] with sent[i], and
    /// Buttons reports active buttons in this order.
    /// </summary>
    static string[] butts = { "peng", "gang", "hu", "guo" };

    static string Buttons()
    {
        string s = "";
        foreach (string b in butts)
        {
            if (Table.Active("UI/OperHelper/" + b)) { s += b + " "; }
        }
        // Trim drops the trailing space, so no active button gives "" rather than " ".
        return s.Trim();
    }

    static int InHand(int seat)
    {
        int n = 0;
        // Counts the visible slots hand{seat}_0 to hand{seat}_13; hidden slots are the tiles a
        // seat no longer holds.
        for (int i = 0; i < 14; i++) { n += Table.Tile("hand" + seat + "_" + i).Visible ? 1 : 0; }
        return n;
    }

    // seat 3 draws (left tiles in the wall) and discards val
    static Table Discarded(int val, int left)
    {
        Table t = new Table();
        t.Deal(0, hand, 7);
        // Seat 3 draws tile 30 with 'left' tiles still in the wall, then discards val, which
        // leaves seat 0 a discard to answer.
        Draw(t, 3, PaiOper.OPER_ZIMO, 30, left);
        Act(t, 3, PaiOper.OPER_CHUPAI, val);
        return t;
    }

    [Fact]
    public void DiscardOffersClaimsAndClicksSendThem()
    {
        using (Table t = Discarded(1, 50))
        {
            // Seat 0 holds three 1s, so a discarded 1 offers peng and gang; hu appears only after
            // the 4_22 sent by May.
            Assert.Equal("peng gang guo", Buttons());
            Assert.Single(t.Sent(4, 22, 1));
            May(t);
            Assert.Equal("peng gang hu guo", Buttons());
            int[] sent = { 5, 6, 14, 18 };
            for (int i = 0; i < 4; i++)
            {
                // Each click clears every button, as the check on the next lines shows, so
                // CheckOper(true) raises them again before each press.
                UIOperHelper.Self.CheckOper(true);
                // sent[i] is cast to PaiOper and compared by name, so 5, 6, 14 and 18 must be the
                // operations the four buttons send, each with tile 1.
                Assert.Equal((PaiOper)sent[i] + " 1", Click(t, butts[i]));
                Assert.Equal("", Buttons());
            }
        }
    }

    [Theory]
    [InlineData(2, 50, "peng guo")]
    [InlineData(1, 9, "peng guo")]
    [InlineData(4, 50, "")]
    public void DiscardOptionsCountTheHand(int val, int left, string buttons)
    {
        using (Table t = Discarded(val, left))
        {
            Assert.Equal(buttons, Buttons());
            Assert.Single(t.Sent(4, 22, 1));
        }
    }

    [Fact]
    public void OwnTurnOffersGangs()
    {
        using (Table t = new Table())
        {
            t.Deal(0, hand, 7);
            Table.Tile("hand0_0").SendMessage("OnClick");
            // The dealer holds 14 tiles and discards its 9 first, so the drawn 3 makes four 3s in
            // hand and an AGANG on 3.
            Act(t, 0, PaiOper.OPER_CHUPAI, 9);
            Draw(t, 0, PaiOper.OPER_ZIMO, 3, 50);
            Assert.Equal("gang guo", Buttons());
            Assert.Equal("OPER_AGANG 3", Click(t, "gang"));
            Act(t, 0, PaiOper.OPER_AGANG, 3);
            Act(t, 3, PaiOper.OPER_CHUPAI, 1);
            // After pengs on a discarded 1, one 1 stays in hand, which is why the next gang offer
            // is OPER_BGANG 1.
            Act(t, 0, PaiOper.OPER_PENG, 1);
            Assert.Equal("gang guo", Buttons());
            Assert.Equal(2, t.Sent(4, 22, 2).Count);
            Assert.Equal("OPER_BGANG 1", Click(t, "gang"));
        }
    }

    [Fact]
    public void OtherSeatsMeld()
    {
        using (Table t = new Table())
        {
            t.Deal(0, hand, 7);
            Draw(t, 1, PaiOper.OPER_ZIMO, 30, 50);
            Act(t, 1, PaiOper.OPER_CHUPAI, 20);
            // Seat 2 pengs seat 1's 20: 13 minus 2 leaves 11 in hand. Only cpg2_0 to cpg2_2 are
            // filled, and the claimed tile leaves seat 1's discard row.
            Act(t, 2, PaiOper.OPER_PENG, 20);
            Assert.Equal(11, InHand(2));
            Assert.True(Table.Tile("cpg2_2").Visible && Table.Tile("cpg2_0").PaiVal == 20 && !Table.Tile("cpg2_3").Visible && !Table.Tile("out1_0").Visible);
            Assert.NotNull(GameObject.Find("effPeng"));
            Act(t, 2, PaiOper.OPER_CHUPAI, 21);
            Act(t, 1, PaiOper.OPER_MGANG, 21);
            Act(t, 1, PaiOper.OPER_AGANG, 22);
            // Seat 1 drew and discarded to 13 tiles, gave 3 to the MGANG and 4 to the AGANG,
            // leaving 6.
            Assert.Equal(6, InHand(1));
            // The MGANG's fourth tile (cpg1_3) lies face up. In the AGANG, cpg1_6 is turned but
            // cpg1_7 is not.
            Assert.True(Table.Tile("cpg1_3").Visible && !Table.Tile("cpg1_3").TurnRound && Table.Tile("cpg1_6").TurnRound && !Table.Tile("cpg1_7").TurnRound);
            Draw(t, 2, PaiOper.OPER_ZIMO, 30, 48);
            // The BGANG fills cpg2_3, the fourth slot the peng left empty. The following May lets
            // seat 0 answer it with hu on 20.
            Act(t, 2, PaiOper.OPER_BGANG, 20);
            Assert.True(Table.Tile("cpg2_3").Visible);
            Assert.Equal(3, t.Sent(4, 22, 3).Count);
            May(t);
            Assert.Equal("OPER_HU 20", Click(t, "hu"));
            Act(t, 3, PaiOper.OPER_BUHUA, 40);
            // A BUHUA tile goes to the seat's hua row, not to the meld or discard rows.
            Assert.True(Table.Tile("hua3_0").Visible && Table.Tile("hua3_0").PaiVal == 40);
        }
    }

    static string Fen()
    {
        string s = "";
        for (int i = 0; i < 4; i++)
        {
            // A hidden fen label counts as "", so every result has four "|"-ended fields, e.g.
            // "|+60|-60||".
            s += (Table.Active("UI/UserFen/fen" + i) ? Table.Get<UILabel>("UI/UserFen/fen" + i).text : "") + "|";
        }
        return s;
    }

    [Theory]
    [InlineData(PaiOper.OPER_MGANG, "|+60|-60||")]
    [InlineData(PaiOper.OPER_BGANG, "-20|+60|-20|-20|")]
    [InlineData(PaiOper.OPER_AGANG, "-40|+120|-40|-40|")]
    public void GangScores(PaiOper oper, string fen)
    {
        using (Table t = new Table())
        {
            t.SeatFour(1);
            t.Send(4, 12, 2, 0, 0, 0);
            Act(t, 2, PaiOper.OPER_CHUPAI, 5);
            Act(t, 1, oper, 5);
            Assert.Equal(fen, Fen());
            // The labels hold for at least 1 second and are gone by 1.6 seconds.
            t.Run(1f);
            Assert.Equal(fen, Fen());
            t.Run(0.6f);
            Assert.Equal("||||", Fen());
        }
    }

    static string Check(MJHelper h, int discard, bool haidilao)
    {
        // Discard 0 means an own-turn check. Any other value builds a throwaway Majiang with that
        // value and checks it as another seat's discard.
        if (discard == 0) { h.CheckOperNoHu(haidilao); }
        else
        {
            Majiang mj = new GameObject("d").AddComponent<Majiang>();
            mj.PaiVal = (byte)discard;
            h.CheckOper(mj, haidilao);
        }
        return Ops();
    }

    static string Ops()
    {
        string s = "";
        // Substring(5) drops the "OPER_" prefix, so OPER_PENG on 2 becomes "PENG2,".
        for (int i = 0; i < MJHelper.Opers.Count; i++) { s += MJHelper.Opers[i].ToString().Substring(5) + MJHelper.OperPais[i] + ","; }
        return s;
    }

    [Fact]
    public void HelperCountsTilesAndOwnMelds()
    {
        using (Table t = new Table())
        {
            MJHelper h = new MJHelper();
            // The hand holds four 1s, three 2s, two 3s and one 4.
            h.AddPai(new List<byte>(new byte[] { 1, 1, 1, 1, 2, 2, 2, 3, 3, 4 }));
            // With the haidilao flag the own-turn check offers no AGANG. Hu comes only after
            // CheckHaidinao and the AskHuCallBack answer.
            Assert.Equal("", Check(h, 0, true));
            h.CheckHaidinao(1);
            MJHelper.AskHuCallBack(1);
            Assert.Equal("HU1,", Ops());
            Assert.Equal("AGANG1,", Check(h, 0, false));
            Assert.Equal("PENG2,MGANG2,", Check(h, 2, false));
            // With the haidilao flag, a discarded 2 offers only PENG, while without it MGANG is
            // offered as well.
            Assert.Equal("PENG2,", Check(h, 2, true));
            Assert.Equal("PENG3,", Check(h, 3, false));
            Assert.Equal("", Check(h, 4, false));
            h.Oper(PaiOper.OPER_PENG, 3);
            h.AddPai(PaiOper.OPER_ZIMO, 3);
            // After the peng of 3, the drawn 3 can be added to that meld, so BGANG3 joins the
            // still-pending AGANG1.
            Assert.Equal("AGANG1,BGANG3,", Check(h, 0, false));
            h.Oper(PaiOper.OPER_BGANG, 3);
            h.AddPai(PaiOper.OPER_ZIMO, 3);
            Assert.Equal("AGANG1,", Check(h, 0, false));
            // Only one 3 is in hand after the BGANG and the new draw, so a discarded 3 offers
            // nothing.
            Assert.Equal("", Check(h, 3, false));
            h.AddPai(PaiOper.OPER_ZIMO, 1);
            h.Oper(PaiOper.OPER_AGANG, 1);
            h.AddPai(PaiOper.OPER_ZIMO, 2);
            h.Oper(PaiOper.OPER_MGANG, 2);
            h.Oper(PaiOper.OPER_CHUPAI, 4);
            h.AddPai(PaiOper.OPER_ZIMO, 4);
            // After every gang and the swap of the 4, no discarded 1, 2 or 4 offers anything.
            Assert.Equal("", Check(h, 1, false) + Check(h, 2, false) + Check(h, 4, false));
        }
    }
}

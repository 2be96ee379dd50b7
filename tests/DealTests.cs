/*
 * Covers the deal and the wall. Deal sends a fixed 14-tile list with a dealer seat. Shown counts
 * GameRun's Majiang children by name prefix, and MyHand reads seat 0's visible values. The tests
 * check how many tiles are dealt and in what order, which wall end gives the tiles, and how seat
 * 0's draw is discarded by click or countdown. They also cover another seat's draw and discard,
 * and hover tinting.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DealTests
{
    static byte[] tiles = { 9, 1, 5, 2, 8, 3, 7, 4, 6, 5, 1, 9, 2, 3 };

    static int Shown(string prefix)
    {
        int n = 0;
        // This counts tiles whatever their visibility, so hidden slots would count too.
        foreach (Majiang mj in GameObject.Find("GameRun").transform.GetComponentsInChildren<Majiang>())
        {
            if (mj.name.StartsWith(prefix)) { n++; }
        }
        return n;
    }

    // Seat 0's values, slots 1..13 then 0.
    static List<byte> MyHand()
    {
        List<byte> vals = new List<byte>();
        // i % 14 turns 14 into 0, so slot 0 is read last. For a non-dealer 13 tiles, slots 1 to
        // 13, come back sorted.
        for (int i = 1; i <= 14; i++)
        {
            Majiang mj = Table.Tile("hand0_" + (i % 14));
            if (mj.Visible) { vals.Add(mj.PaiVal); }
        }
        return vals;
    }

    static bool Marked(string tile)
    {
        Transform marker = GameObject.Find("GameRun/" + tile + "/effCurrPai").transform;
        return marker.gameObject.activeSelf;
    }

    [Theory]
    [InlineData(0, 14)]
    [InlineData(2, 13)]
    public void DealGivesThirteenAndTheDealerFourteen(int dealer, int count)
    {
        using (Table t = new Table())
        {
            t.Deal(dealer, tiles, 7f);
            for (int s = 0; s < 4; s++) { Assert.Equal(s == dealer ? 14 : 13, Shown("hand" + s + "_")); }
            // 13 tiles to each of four seats plus one more to the dealer is 53, leaving 83 tiles
            // in the wall.
            Assert.Equal(136 - 53, Shown("wall"));
            // The dealer gets all 14 tiles of the list and any other seat the first 13, sorted for
            // the comparison with MyHand.
            List<byte> sorted = new List<byte>(tiles).GetRange(0, count);
            sorted.Sort();
            Assert.Equal(sorted, MyHand());
            Assert.Equal("saizi4", Table.Get<UISprite>("UI/Saizi/dice1").spriteName);
            // The client answers the deal with a single 4_10 frame whose first byte is 0.
            Assert.Equal(0, Assert.Single(t.Sent(4, 10)).ReadByte());
        }
    }

    [Fact]
    public void DealsFourEachRoundFromTheDealerThenTheDealerJumps()
    {
        using (Table t = new Table())
        {
            t.Deal(2, tiles, 0);
            // dice 7 from seat 2: wall side 0, from its 14th tile; 48..52 are wall1_28..32
            string order = "";
            string jump = null;
            int[] last = new int[4];
            // Steps 0.03 seconds at a time, for at most 300 steps, until 16 hand-count changes are
            // logged. Each change appends the seat number, so four rounds from dealer 2 read
            // "2301" four times.
            for (int f = 0; f < 300 && order.Length < 16; f++)
            {
                t.Run(0.03f);
                for (int s = 0; s < 4; s++)
                {
                    int n = Shown("hand" + s + "_");
                    if (n != last[s]) { order += s; last[s] = n; }
                }
                // At the 13th change, wall1_28 to wall1_32 are read once as 1/0 flags to catch the
                // dealer's last tile.
                if (order.Length == 13 && jump == null)
                {
                    jump = "";
                    for (int i = 28; i <= 32; i++) { jump += Table.Tile("wall1_" + i).Visible ? 1 : 0; }
                }
            }
            Assert.Equal("2301230123012301", order);
            Assert.Equal("01110", jump);
        }
    }

    [Fact]
    public void WallGivesFromTheFrontAndGangsFromTheBack()
    {
        using (Table t = new Table())
        {
            DeskPai wall = Table.Get<DeskPai>("GameRun");
            wall.SetSaiziArr(0, new byte[] { 2, 2 });
            wall.Show();
            // 27 tiles from the front and 1 from the back remove 28 of 136, leaving the 108
            // asserted below.
            wall.Fapai(27, true);
            wall.Fapai(1, false);
            Assert.False(Table.Tile("wall3_8").Visible);
            Assert.False(Table.Tile("wall0_0").Visible);
            Assert.True(Table.Tile("wall0_1").Visible);
            Assert.False(Table.Tile("wall3_7").Visible);
            Assert.Equal(108, Shown("wall"));
        }
    }

    [Fact]
    public void OwnDrawIsDiscardedByClickOrCountdown()
    {
        using (Table t = new Table())
        {
            t.Deal(3, tiles, 7f);
            // Seat 0's draw is placed in slot 0, and the wall count (82) is shown in lbLeft and
            // matches the wall tiles.
            t.Send(4, 20, (byte)0, 17, (byte)7, 82);
            Assert.Equal(7, Table.Tile("hand0_0").PaiVal);
            Assert.Equal("82", Table.Get<UILabel>("UI/DeskShow/lbLeft").text);
            Assert.Equal(82, Shown("wall"));
            Assert.Single(t.Sent(4, 22));
            Assert.True(Table.Get<UIDaojishi>("UI/Daojishi").Running);
            Table.Tile("hand0_1").gameObject.SendMessage("OnClick");
            t.Run(0.3f);
            MessageDate sent = Assert.Single(t.Sent(4, 21));
            // The discard frame is seat 0, operation byte 1 and the clicked tile's value 1; it
            // lands in out0_0 with the current-tile marker.
            Assert.Equal(new int[] { 0, 1, 1 }, new int[] { sent.ReadByte(), sent.ReadByte(), sent.ReadByte() });
            Assert.Equal(1, Table.Tile("out0_0").PaiVal);
            Assert.True(Marked("out0_0"));
            Assert.Equal(new byte[] { 1, 2, 2, 3, 4, 5, 5, 6, 7, 7, 8, 9, 9 }, MyHand());
            // not our turn: a click sends nothing
            Table.Tile("hand0_1").gameObject.SendMessage("OnClick");
            t.Send(4, 20, (byte)0, 17, (byte)3, 81);
            // After 8.5 seconds with no click, the countdown discarded one tile by itself, giving
            // the second 4_21 frame.
            t.Run(8.5f);
            Assert.Equal(2, t.Sent(4, 21).Count);
            Assert.Equal(13, Shown("hand0_"));
            Assert.True(Table.Tile("out0_1").Visible);
            // gang draw: from the back, tiles locked until the checks
            t.Send(4, 20, (byte)0, 6, (byte)5, 80);
            Assert.Equal(80, Shown("wall"));
            // This click right after the gang draw sends nothing. After 0.6 seconds the same click
            // produces the third frame.
            Table.Tile("hand0_1").gameObject.SendMessage("OnClick");
            Assert.Equal(2, t.Sent(4, 21).Count);
            t.Run(0.6f);
            Table.Tile("hand0_1").gameObject.SendMessage("OnClick");
            Assert.Equal(3, t.Sent(4, 21).Count);
        }
    }

    [Fact]
    public void OtherSeatDrawsAndDiscardsAndTheNextDrawClosesIt()
    {
        using (Table t = new Table())
        {
            t.Deal(0, tiles, 7f);
            // Seat 2 draws to 14 tiles; the following 4_21 discards its 6, which moves to out2_0
            // and plays the "w2_6" sound.
            t.Send(4, 20, (byte)2, 17, (byte)1, 82);
            Assert.Equal(14, Shown("hand2_"));
            t.Send(4, 21, (byte)2, (byte)1, (byte)6, (byte)0);
            t.Run(0.2f);
            Assert.Equal(13, Shown("hand2_"));
            Assert.Equal(6, Table.Tile("out2_0").PaiVal);
            Assert.True(Marked("out2_0"));
            Assert.Equal("w2_6", Table.Get<AudioSource>("Sound/effectSound").lastPlayed.name);
            t.Send(4, 20, (byte)3, 17, (byte)1, 81);
            // The next seat's draw takes the marker off the last discard and clears
            // PaiArr.CurrDachupai.
            Assert.False(Marked("out2_0"));
            Assert.Null(PaiArr.CurrDachupai);
        }
    }

    [Fact]
    public void HoverRaisesTheTileAndTintsItsValue()
    {
        using (Table t = new Table())
        {
            t.Deal(0, tiles, 7f);
            t.Send(4, 21, (byte)2, (byte)1, (byte)6, (byte)0);
            // With dealer 0 the sorted hand puts the only 6 in slot 10. Hovering it raises it to y
            // 0.5 and tints the matching 6 in out2_0.
            Majiang six = Table.Tile("hand0_10");
            six.gameObject.SendMessage("OnHover", true);
            Assert.Equal(0.5f, six.transform.localPosition.y);
            Assert.True(Table.Tile("out2_0").Bianse);
            // Hovering a 1, which has no match among the discards, clears the tint.
            Table.Tile("hand0_1").gameObject.SendMessage("OnHover", true);
            Assert.False(Table.Tile("out2_0").Bianse);
            six.gameObject.SendMessage("OnHover", false);
            Assert.Equal(0f, six.transform.localPosition.y);
        }
    }
}

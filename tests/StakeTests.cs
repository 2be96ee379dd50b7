/*
 * Tests the stake (pao) choice and the multiplier. 4_13 opens five stake buttons and an 8-second
 * countdown, and the client answers with a two-byte 4_13. 4_14 reports a seat's stake and lights
 * that many pao sprites, and 4_12 sets the multiplier. 4_100 with 2 clears both. Frames reads a
 * fixed number of bytes from each sent frame of one command.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StakeTests
{
    static bool Lit(int seat, int n)
    {
        return Table.Get<UISlicedSprite>("UI/OptButt/paoeff" + seat + "/pao" + n).enabled;
    }

    static bool Counting()
    {
        return Table.Get<UILabel>("UI/Daojishi/lbTime").enabled;
    }

    static List<int> Frames(Table table, int cmd, int scmd, int width)
    {
        List<int> values = new List<int>();
        foreach (MessageDate msg in table.Sent(cmd, scmd))
        {
            // Reads 'width' bytes from each frame in turn, so the result is one flat list; [0, 2]
            // is one frame of seat 0, stake 2.
            for (int i = 0; i < width; i++) { values.Add(msg.ReadByte()); }
        }
        return values;
    }

    [Fact]
    public void StakeChoiceShowsButtonsAndSendsTheClick()
    {
        using (Table table = new Table())
        {
            table.SeatFour(1);
            table.Send(4, 13, (byte)5, (byte)0, (byte)1, (byte)2, (byte)3, (byte)4);
            table.Run(0.5f);
            string[] labels = { "不下", "1炮", "2炮", "3炮", "4炮" };
            for (int i = 0; i < 5; i++)
            {
                Assert.True(Table.Active("UI/OptButt/butt" + i));
                Assert.Equal(labels[i], Table.Get<UILabel>("UI/OptButt/butt" + i + "/Label").text);
            }
            // The countdown starts at 8 and its label is visible while it runs.
            Assert.Equal("8", Table.Get<UILabel>("UI/Daojishi/lbTime").text);
            Assert.True(Counting());
            GameObject.Find("UI/OptButt").SendMessage("sm_click_two");
            Assert.Equal(new List<int> { 0, 2 }, Frames(table, 4, 13, 2));
        }
    }

    [Fact]
    public void StakeCountdownEndSendsTheFirstCount()
    {
        using (Table table = new Table())
        {
            table.SeatFour(1);
            table.Send(4, 13, (byte)5, (byte)3, (byte)1, (byte)2, (byte)3, (byte)4);
            // Nothing is sent at 7.5 seconds. By 8.5 seconds the countdown has sent 0 and 3, the
            // second byte of the incoming 4_13, and stops.
            table.Run(7.5f);
            Assert.Empty(table.Sent(4, 13));
            table.Run(1f);
            Assert.Equal(new List<int> { 0, 3 }, Frames(table, 4, 13, 2));
            Assert.False(Counting());
            // After timing out, the choice sends nothing more.
            table.Run(2f);
            Assert.Single(table.Sent(4, 13));
        }
    }

    [Fact]
    public void StakeEffectsLightTheSeatAndMySeatClosesTheChoice()
    {
        using (Table table = new Table())
        {
            table.SeatFour(1);
            table.Send(4, 13, (byte)5, (byte)0, (byte)1, (byte)2, (byte)3, (byte)4);
            table.Send(4, 14, (byte)2, (byte)2);
            table.Run(0.5f);
            // Stake 2 for seat 2 lights pao0 and pao1 of paoeff2 only. The buttons and countdown
            // stay, because the stake came from another seat.
            Assert.True(Lit(2, 0) && Lit(2, 1) && !Lit(2, 2) && !Lit(0, 0));
            Assert.True(Table.Active("UI/OptButt/butt0") && Counting());
            // A stake from seat 0 itself closes the choice, so no 4_13 is sent even after the
            // countdown's time has passed.
            table.Send(4, 14, (byte)0, (byte)3);
            table.Run(0.5f);
            Assert.True(Lit(0, 0) && Lit(0, 1) && Lit(0, 2) && !Lit(0, 3) && !Lit(1, 0));
            Assert.False(Table.Active("UI/OptButt/butt4") || Counting());
            // keepPlayPao keeps every seat's stake by seat index: 3 for seat 0 and 2 for seat 2.
            Assert.Equal(new byte[] { 3, 0, 2, 0 }, Table.Get<UiOptButt>("UI/OptButt").keepPlayPao);
            table.Run(9f);
            Assert.Empty(table.Sent(4, 13));
        }
    }

    [Fact]
    public void MultiplierShowsOnLaiziAndJiabei()
    {
        using (Table table = new Table())
        {
            table.SeatFour(1);
            // A 4_12 value of 2 sets CaifuPower, shows "x2" on both labels and plays the "jiabei"
            // animation.
            table.Send(4, 12, 2, 0, 0, 0);
            table.Run(0.5f);
            Assert.Equal(2, GameRun.Self.CaifuPower);
            UILabel beilv = Table.Get<UILabel>("UI/Laizi/lbBeilv");
            Assert.True(beilv.enabled && beilv.text == "x2");
            Assert.Equal("x2", Table.Get<UILabel>("UI/Jiabei").text);
            Assert.Equal("jiabei", Table.Get<Animation>("UI/Jiabei").lastPlayed);
        }
    }

    [Fact]
    public void NewHandClearsStakesAndMultiplier()
    {
        using (Table table = new Table())
        {
            table.SeatFour(1);
            table.Send(4, 12, 3, 0, 0, 0);
            table.Send(4, 14, (byte)1, (byte)4);
            // 4_100 with 2 puts CaifuPower back to 1 and hides the stake sprites and the
            // multiplier label.
            table.Send(4, 100, (byte)2);
            table.Run(0.5f);
            Assert.Equal(1, GameRun.Self.CaifuPower);
            Assert.False(Lit(1, 0) || Lit(1, 3) || Table.Get<UILabel>("UI/Laizi/lbBeilv").enabled);
        }
    }

    [Fact]
    public void TurnCountdownEndDiscardsATileOfMyHand()
    {
        using (Table table = new Table())
        {
            table.SeatFour(1);
            byte[] wall = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 17, 18, 19, 33, 34 };
            // A 4_10 deal frame made of eight header bytes and then the 14 tile values from
            // 'wall'.
            List<object> deal = new List<object> { (byte)0, (byte)0, (byte)3, (byte)4, (byte)0, (byte)0, (byte)0, (byte)14 };
            foreach (byte pai in wall) { deal.Add(pai); }
            table.Send(4, 10, deal.ToArray());
            table.Run(7f);
            Assert.Single(table.Sent(4, 10));
            // A 4_20 draw for seat 0 with operation 1 and 80 tiles left starts the turn countdown.
            table.Send(4, 20, (byte)0, 1, (byte)0, 80);
            table.Run(7.5f);
            Assert.Empty(table.Sent(4, 21));
            table.Run(1f);
            List<int> chupai = Frames(table, 4, 21, 4);
            // When the countdown runs out, seat 0 sends operation 1 with a tile that must be one
            // of the dealt values, and the countdown label goes off.
            Assert.Equal(new List<int> { 0, 1 }, chupai.GetRange(0, 2));
            Assert.Contains((byte)chupai[2], wall);
            Assert.False(Counting());
        }
    }
}

/*
 * Covers the end of a hand and the Suanfen settlement panel. Msg sends a 4_x frame and waits 0.3
 * seconds for its animation. Win scripts stakes, melds, a winning discard or self-draw, the
 * revealed hands from LeftPai and a 4_50 result, then runs 6.5 seconds. The tests read tiles,
 * labels and rocket counts at set times afterwards, and check what the client sends when the panel
 * closes. Drawn games, room reset, reconnect restore, the score button and hu names are covered as
 * well.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SettlementTests
{
    const string S = "UI/Suanfen/";

    static string Text(string path) { return Table.Get<UILabel>(S + path).text; }

    static bool Shown() { return Table.Get<UITweener>("UI/Suanfen").shown; }

    /// <summary>
    /// Boxes each value as a byte so Send writes one byte per value, unlike the ints and longs
    /// passed elsewhere.
    /// </summary>
    static object[] Bs(params int[] v)
    {
        object[] o = new object[v.Length];
        for (int i = 0; i < v.Length; i++) { o[i] = (byte)v[i]; }
        return o;
    }

    // 4_x, 再等它的动画
    static void Msg(Table t, int scmd, params object[] v)
    {
        t.Send(4, scmd, v);
        t.Run(0.3f);
    }

    // 4_49: 座位1 1x3 2x3 7x2 暗杠25 (只列它), 别家13张 20+座位
    static void LeftPai(Table t)
    {
        Msg(t, 49, Bs(4, 1, 8, 1, 3, 2, 3, 7, 2, 0, 13, 20, 13, 2, 13, 22, 13, 3, 13, 23, 13, 0, 1, 1, 1, 25));
    }

    // 下炮 1:2 2:1 3:2; 座位1 暗杠, 碰座位2 的5, 胡座位2 打的7 (selfDraw: 自摸7); 4_50 碰碰胡, 赢30, 别家各输10
    static void Win(Table t, bool selfDraw)
    {
        // The stake frames give seat 2 one pao and seats 1 and 3 two each; the settlement's "2个"
        // and "1个" labels show these.
        for (int s = 1; s < 4; s++) { Msg(t, 14, Bs(s, s == 2 ? 1 : 2)); }
        Msg(t, 21, Bs(1, 8, 0, 0));
        Msg(t, 21, Bs(2, 1, 5, 0));
        Msg(t, 21, Bs(1, 5, 5, 0));
        Msg(t, 21, Bs(1, 1, 9, 0));
        if (selfDraw) { Msg(t, 20, (byte)1, 17, (byte)7, 50); }
        else { Msg(t, 21, Bs(2, 1, 7, 0)); }
        Msg(t, 21, Bs(1, 14, 7, 0));
        LeftPai(t);
        // The 4_50 body is built in Send's field order: bytes via Bs, ints as int literals and
        // longs as L literals. A wrong type would shift every later field.
        List<object> v = new List<object> { (byte)1, (byte)0, 100, 2, 0 };
        v.AddRange(Bs(2, 0, 2, 1));
        v.AddRange(new object[] { 5L, 0L, 0L });
        v.AddRange(Bs(7, 1, 3, 2, 3, 7, 1, 7, 0, 0, 4));
        for (int s = 0; s < 4; s++)
        {
            // Seat 1 gets +30 and every other seat -10, the values read back from lbdefen.
            v.AddRange(new object[] { s == 1 ? 2 : 1, 0, s == 1 ? 30L : -10L, 0L });
            v.AddRange(Bs(1, 0, 0, 0, 0, 0));
        }
        Msg(t, 50, v.ToArray());
        t.Run(6.5f);
    }

    static int Rockets()
    {
        int n = 0;
        // Each tou0 has two children of its own, and anything beyond them is counted as a rocket.
        for (int i = 0; i < 4; i++) { n += GameObject.Find(S + "yanhua/play" + i + "/tou0").transform.childCount - 2; }
        return n;
    }

    [Fact]
    public void WinShowsTheSettlementThenSendsContinue()
    {
        using (Table t = new Table())
        {
            t.SeatFour(1);
            // 4_100 with 1 sets the continue mark. Without it no 4_100 is sent when the panel
            // closes, as AfterTheHand shows.
            Msg(t, 100, (byte)1);
            Win(t, false);
            Majiang mj = Table.Tile("hand2_1");
            Assert.True(mj.PaiVal == 22 && mj.Daopai && !mj.TurnRound && Table.Tile("hand1_1").Daopai);
            Assert.True(Table.Tile("cpg1_0").PaiVal == 25 && !Table.Tile("cpg1_0").TurnRound);
            Assert.Equal("hu1", Table.Get<Animation>("Camera").clip);
            Assert.True(Shown());
            for (int i = 0; i < 4; i++) { Assert.Equal("p" + i, Text("user" + i + "/lbname")); }
            Assert.Equal("碰碰胡", Text("user1/huName"));
            Assert.Equal("放炮", Text("user2/huName"));
            Assert.True(Table.Get<Majiang>(S + "HandPai/t0").PaiVal == 1 && Table.Get<Majiang>(S + "HandPai/t13").PaiVal == 7);
            Assert.True(Table.Get<Majiang>(S + "CpgPai/t2").TurnRound && !Table.Get<Majiang>(S + "CpgPai/t3").TurnRound && Table.Get<Majiang>(S + "CpgPai/t3").PaiVal == 25);
            Assert.True(Table.Get<Majiang>(S + "CpgPai/t6").PaiVal == 5 && !Table.Get<Majiang>(S + "CpgPai/t7").Visible);
            // The score rows fill in about 4 seconds after Win returns, and the rockets one second
            // later.
            t.Run(4f);
            Assert.Equal("平胡", Text("user1/uiFen0/Label0"));
            Assert.Equal("2个", Text("user1/uiFen1/Label1"));
            Assert.Equal("1个", Text("user3/uiFen1/Label1"));
            Assert.Equal("+30", Text("user1/lbdefen"));
            Assert.Equal("-10", Text("user0/lbdefen"));
            t.Run(1f);
            Assert.Equal(3, Rockets());
            Assert.Empty(t.Sent(4, 100));
            // The panel closes within the next 6 seconds, and only then is the single 4_100 sent.
            t.Run(6f);
            Assert.False(Shown());
            Assert.Single(t.Sent(4, 100));
        }
    }

    // 桌上没有继续标记: 不发不显示; 不在桌上: 准备面板; 一局后状态8: 发 3_1. 自摸: 写自摸, 火箭 = 赢家 + 别家最多的
    [Theory]
    [InlineData(1, 0, true)]
    [InlineData(0, 0, false)]
    [InlineData(0, 8, false)]
    public void AfterTheHand(int deskType, int overState, bool selfDraw)
    {
        using (Table t = new Table())
        {
            t.SeatFour(deskType);
            t.Send(3, 2, (byte)4, (byte)0, deskType, 0, 10, overState, "desk");
            Win(t, selfDraw);
            Assert.Equal(selfDraw ? "自摸" : "碰碰胡", Text("user1/huName"));
            Assert.Equal(selfDraw ? "" : "放炮", Text("user2/huName"));
            t.Run(5f);
            // A self-drawn win shows 4 rockets, and a win on seat 2's discard shows 3.
            Assert.Equal(selfDraw ? 4 : 3, Rockets());
            t.Run(6f);
            Assert.False(Shown());
            Assert.Empty(t.Sent(4, 100));
            // After the panel closes, a 3_1 is sent only for over state 8, and the ready panel
            // shows only for desk type 0 with over state 0.
            Assert.Equal(overState == 8 ? 1 : 0, t.Sent(3, 1).Count);
            Assert.Equal(deskType == 0 && overState == 0, Table.Active("UI/MainOper/ready"));
        }
    }

    [Fact]
    public void DrawnGameLaysEveryHandOpen()
    {
        using (Table t = new Table())
        {
            t.SeatFour(1);
            LeftPai(t);
            // 4_50 with 2 ends the hand drawn. Seat 0's hand turns 3D at once, and after 6 seconds
            // every hand lies open while the panel stays hidden.
            Msg(t, 50, (byte)2);
            Assert.True(Table.Tile("hand0_1").To3D);
            Assert.NotNull(GameObject.Find("effHuang"));
            t.Run(6f);
            for (int i = 0; i < 4; i++) { Assert.True(Table.Tile("hand" + i + "_1").Daopai); }
            Assert.False(Shown());
        }
    }

    // 4_100: 1 = 继续标记 (见上), 2 = 重置并显示继续, 除非一局后还有动作
    [Theory]
    [InlineData(0)]
    [InlineData(8)]
    public void RoomContinueResets(int overState)
    {
        using (Table t = new Table())
        {
            t.SeatFour(1);
            t.Send(3, 2, (byte)4, (byte)0, 1, 0, 10, overState, "desk");
            Msg(t, 21, Bs(2, 1, 5, 0));
            // The reset clears seat 2's discard in every case; the continue button appears only
            // for over state 0.
            Msg(t, 100, (byte)2);
            Assert.False(Table.Tile("out2_0").Visible);
            Assert.Equal(overState == 0, Table.Active("UI/MainOper/continue"));
        }
    }

    // 打出: 1打9; 座位0 碰 (13 11 12 记作 11); 座位1 暗杠25; 2打17. 座位0 1x3 2x3 3x4, 剩60张, 下炮 1 0 2 0
    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void ReconnectRestoresTheTable(int waitfor)
    {
        using (Table t = new Table())
        {
            t.SeatFour(1);
            // waitfor takes its place in the body right after the last discard entry, and 60 is
            // the wall count checked below.
            List<object> v = new List<object>(Bs(4, 10, 10, 13, 13, 1, 3, 2, 3, 3, 4, 3, 4, 0, 0, 0, 0, 0, 9, 1, 1, 9, 0,
                5, 2, 13, 0, 5, 0, 11, 0, 5, 0, 12, 0, 8, 1, 25, 0, 8, 1, 25, 0, 8, 1, 25, 0, 8, 1, 25, 0, 1, 2, 17, 0, waitfor, 60, 0));
            v.Add(2);
            v.AddRange(Bs(4, 1, 0, 2, 0));
            Msg(t, 60, v.ToArray());
            Assert.True(Table.Tile("hand0_10").PaiVal == 3 && Table.Tile("hand1_10").Visible && !Table.Tile("hand1_11").Visible);
            Assert.True(Table.Tile("out1_0").PaiVal == 9 && Table.Tile("out2_0").PaiVal == 17 && !Table.Tile("out2_1").Visible);
            Assert.True(Table.Tile("cpg0_0").PaiVal == 11 && Table.Tile("cpg0_2").Visible && !Table.Tile("cpg0_3").Visible);
            Assert.True(Table.Tile("cpg1_2").TurnRound && !Table.Tile("cpg1_3").TurnRound && Table.Tile("cpg1_3").Visible);
            int wall = 0;
            // Walks all 136 wall slots as four sides of 34 and counts the visible ones.
            for (int i = 0; i < 136; i++) { wall += Table.Tile("wall" + i / 34 + "_" + i % 34).Visible ? 1 : 0; }
            Assert.Equal(60, wall);
            Assert.True(Table.Get<UISlicedSprite>("UI/OptButt/paoeff2/pao1").enabled);
            Assert.False(Table.Get<UISlicedSprite>("UI/OptButt/paoeff2/pao2").enabled);
            // With waitfor 1 the countdown runs and nothing is sent. With 2 one 4_21 goes out,
            // carrying 18, the code the guo click sends in ClaimTests.
            Assert.Equal(waitfor == 1, Table.Get<UIDaojishi>("UI/Daojishi").Running);
            List<MessageDate> guo = t.Sent(4, 21);
            Assert.Equal(waitfor - 1, guo.Count);
            if (waitfor == 2) { guo[0].ReadByte(); Assert.Equal(18, guo[0].ReadByte()); }
        }
    }

    [Fact]
    public void ScoreButtonTogglesThePanelAfterASettlement()
    {
        using (Table t = new Table())
        {
            t.SeatFour(0);
            GameObject main = GameObject.Find("UI/MainOper");
            main.SendMessage("sm_click_score");
            Assert.False(Shown());
            Win(t, false);
            // 11 seconds are enough for the panel to open and close by itself, so the later click
            // reopens it from the score button.
            t.Run(11f);
            Assert.False(Shown());
            main.SendMessage("sm_click_score");
            Assert.True(Shown());
            GameObject.Find("UI/Suanfen").SendMessage("sm_close_click");
            Assert.False(Shown());
        }
    }

    [Theory]
    [InlineData(0x50L, 0L, "风一色")]
    [InlineData(0x15L, 0L, "将一色碰碰胡")]
    [InlineData(0L, 0x1L, "清一色")]
    [InlineData(0x21L, 0x08000000L, "全求人")]
    [InlineData(0x1L, 0x08000000L, "海底捞")]
    [InlineData(0x1L, 0x10000000L, "杠开")]
    [InlineData(0x1L, 0L, "屁胡")]
    [InlineData(0x1L, 0x04000000L, "屁胡抢杠")]
    public void HuNames(long hu, long gang, string name)
    {
        // Init runs first so the names come from GameString. The third SetHutype argument is 0 in
        // every row.
        GameString.Init();
        RETSuanfen sf = new RETSuanfen();
        sf.SetHutype(hu, gang, 0);
        Assert.Equal(name, sf.HuName);
    }
}

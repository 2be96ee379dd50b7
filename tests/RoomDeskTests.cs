/*
 * Tests the room and desk layer and the wire format. Screen scaling is checked for two
 * resolutions. Desk events (3_2) drive tips, the ready button and READY frames, and player-info
 * frames (3_3) fill the name tags and info frames. The main buttons send their frames, Desk maps
 * sites to local indices, and MessageManage and MessageDate decode raw bytes.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class RoomDeskTests
{
    const string I = "UI/UserInfo/";

    static string Tip()
    {
        UILabel tip = Table.Get<UILabel>("UI/Tips");
        // A disabled tip label counts as "", whatever text it still holds.
        return tip.enabled ? tip.text : "";
    }

    static int Ready(Table table)
    {
        int ready = 0;
        // Counts only sent 4_1 frames whose first byte is READY, so frames with other states do
        // not count.
        foreach (MessageDate msg in table.Sent(4, 1)) { ready += msg.ReadByte() == (byte)PlayerState.READY ? 1 : 0; }
        return ready;
    }

    static string Frames()
    {
        string shown = "";
        for (int i = 0; i < 4; i++) { shown += Table.Active(I + "frm" + i) ? 1 : 0; }
        return shown;
    }

    [Theory]
    [InlineData(1280, 720, 0.9f, 1.25f)]
    [InlineData(1024, 768, 0.8f, 1f)]
    public void ScreenRatioScales(int width, int height, float centre, float info)
    {
        using (Table table = new Table(width, height))
        {
            Transform frame = Table.Get<Transform>("UI/Suanfen");
            Assert.Equal(Vector3.one, frame.localScale);
            // The scale is still one at the start and changes only after 0.15 seconds of run time.
            table.Run(0.15f);
            Assert.Equal(Vector3.one * centre, frame.localScale);
            Assert.Equal(Vector3.one * info, Table.Get<Transform>("UI/UserInfo").localScale);
            // 没清局就销毁的界面不再收屏幕事件
            Object.Destroy(GameObject.Find("UI"));
            UIPad.ReSize();
        }
    }

    [Fact]
    public void RoomResultHidesPanelCountdownAndTip()
    {
        using (Table table = new Table())
        {
            table.SeatFour(1);
            UIDaojishi.Self.ShowOper(4, 8);
            table.Send(2, 11, 1, 1, 0, "");
            table.Send(2, 11, 2, 2, 0, "");
            Assert.True(Table.Active("UI/MainOper/ready") && UIDaojishi.Self.Running && Tip() != "");
            // This third 2_11 frame hides the ready button, stops the countdown and clears the tip
            // that the first two left up.
            table.Send(2, 11, 1, 2, 0, "");
            Assert.False(Table.Active("UI/MainOper/ready") || UIDaojishi.Self.Running || Tip() != "");
        }
    }

    // 先坐下 (4) 再来 type; tip 0: 无
    [Theory]
    [InlineData(4, 1, 0, 0, 2, true, 0, false)]
    [InlineData(4, 1, 5, 0, 4, true, 0, false)]
    [InlineData(2, 1, 0, 0, 2, true, 1, false)]
    [InlineData(1, 0, 0, 0, 0, false, 0, false)]
    [InlineData(1, 1, 0, 0, 3, true, 0, true)]
    [InlineData(1, 0, 0, 8, 0, false, 1, false)]
    [InlineData(5, 1, 0, 0, 1, false, 0, true)]
    public void DeskEvents(int type, int deskType, int pwd, int over, int tip, bool ready, int sent, bool stays)
    {
        using (Table table = new Table())
        {
            // Every case first seats the player with type 4, so 'type' is a second event on a desk
            // already joined.
            table.Send(3, 2, (byte)4, (byte)0, deskType, pwd, 10, over, "");
            table.Send(3, 2, (byte)type, (byte)0, deskType, pwd, 10, over, "");
            GameString text = GameString.cnString;
            string[] tips = { "", text.Tip1, text.Tip2, text.Tip3, text.Tip4 };
            Assert.Equal(tips[tip], Tip());
            Assert.Equal(ready, Table.Active("UI/MainOper/ready"));
            Assert.Equal(sent, Ready(table));
            table.Run(4.2f);
            Assert.Equal(stays ? tips[tip] : "", Tip());
        }
    }

    [Fact]
    public void ReadyStateSetUntilLeavingTheDesk()
    {
        using (Table table = new Table())
        {
            table.Send(3, 2, (byte)4, (byte)2, 1, 0, 10, 0, "");
            table.Send(4, 1, (byte)3, (byte)1);
            table.Send(3, 2, (byte)3, (byte)2, 1, 0, 10, 0, "");
            table.Send(4, 1, (byte)0, (byte)1);
            Assert.Equal(1, Desk.Players[1].State);
            Assert.Equal(0, Desk.Players[2].State);
        }
    }

    [Fact]
    public void PlayersShowTagsAndFrames()
    {
        using (Table table = new Table())
        {
            table.Send(2, 11, 1, 1, 5, "");
            table.Send(3, 2, (byte)4, (byte)1, 1, 0, 10, 0, "");
            for (int site = 0; site < 4; site++)
            {
                // Site s gets id 1000 + s, nick "nick{s}long", level 20 + s and head "head{s}".
                table.Send(3, 3, (byte)site, (byte)1, 1000 + site, "nick" + site + "long", 5000L, 20L + site, 7000L, "head" + site, (byte)0, (byte)0);
            }
            // Site 3 is drawn in user2. The nick is cut to six characters and shown with the level
            // in two colour tags, e.g. "nick3l" and 23.
            Assert.Equal("[f0f0f0]nick3l[-]   [f8AA00]23[-]", Table.Get<UILabel>(I + "user2/name").text);
            Assert.Equal(130f, Table.Get<Transform>(I + "user2/back").localScale.x);
            string frame = "";
            Transform frm = GameObject.Find(I + "frm2").transform;
            for (int i = 0; i < frm.childCount; i++)
            {
                UIWidget w = frm.GetChild(i).GetComponent<UIWidget>();
                frame += (w is UILabel ? ((UILabel)w).text : ((UISprite)w).spriteName) + " ";
            }
            // Lists frm2's children in order, labels by text and sprites by sprite name.
            Assert.Equal("ID:1003 nick3l 5000 23 head3 lv1 ico0 ico0 ico0 ico6 ico6 ", frame);

            // A type-21 frame for site 2 hides the name in user1.
            table.Send(3, 3, (byte)2, (byte)21, 1002, "", 0L, 0L, 0L, "", (byte)0, (byte)0);
            Assert.False(Table.Get<UILabel>(I + "user1/name").enabled);
            GameObject info = GameObject.Find("UI/UserInfo");
            info.SendMessage("sm_mousein_user3");
            Assert.Equal("0001", Frames());
            info.SendMessage("sm_mouseout_user3");
            Assert.Equal("0000", Frames());
            info.SendMessage("sm_click_user");
            // Clicking user opens the frames of slots 0, 2 and 3, and the second click closes them
            // all.
            Assert.Equal("1011", Frames());
            info.SendMessage("sm_click_user");
            Assert.Equal("0000", Frames());
        }
    }

    static int scores;

    static void OnScore(bool show)
    {
        // show adds 1 and a hide adds 9, so a total of 1 means exactly one call, with true.
        scores += show ? 1 : 9;
    }

    [Fact]
    public void ReadyContinueAndScoreButtons()
    {
        using (Table table = new Table())
        {
            scores = 0;
            MessageLogic.event_Score += OnScore;
            GameObject main = GameObject.Find("UI/MainOper");
            // Each of the three buttons is pressed once: ready gives one READY frame, continue one
            // 4_100 frame, and score one event_Score.
            main.SendMessage("sm_click_ready");
            main.SendMessage("sm_click_continue");
            main.SendMessage("sm_click_score");
            Assert.Equal(1, Ready(table));
            Assert.Single(table.Sent(4, 100));
            Assert.Equal(1, scores);
        }
    }

    [Theory]
    [InlineData(0, 0, 0)]
    [InlineData(1, 0, 3)]
    [InlineData(3, 1, 2)]
    public void SiteToLogicalIndex(int mySite, int site, int logical)
    {
        Desk.MySite = (byte)mySite;
        Assert.Equal(logical, Desk.GetPlayerIndexBySiteId((byte)site));
    }

    class Trickle : MemoryStream
    {
        public Trickle(byte[] data) : base(data) { }
        /// <summary>
        /// Returns no more than 3 bytes per call, so ReadFrame has to keep reading until a frame is
        /// complete.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count) { return base.Read(buffer, offset, System.Math.Min(count, 3)); }
    }

    [Fact]
    public void FramesReadWholeAcrossPartialReads()
    {
        // The first frame has length 6 little-endian and body 4,1,8,7,6,5, so the payload Int32 is
        // 0x05060708. Next comes length 2 with body 3,2, which gives MessageCmd 3. The last length
        // is 9 with only one byte left, so null comes back.
        Trickle stream = new Trickle(new byte[] { 6, 0, 0, 0, 4, 1, 8, 7, 6, 5, 2, 0, 0, 0, 3, 2, 9, 0, 0, 0, 4 });
        Assert.Equal(0x05060708, MessageManage.ReadFrame(stream).ReadInt32());
        Assert.Equal(3, MessageManage.ReadFrame(stream).MessageCmd);
        Assert.Null(MessageManage.ReadFrame(stream));
    }

    [Fact]
    public void NumbersAndStringsLittleEndian()
    {
        // After the two header bytes, fe ff ff ff reads as -2 and eight bytes read as
        // 0x123456789A. The two-byte 7 is the UTF-8 length of "东风x" (3 + 3 + 1).
        List<byte> frame = new List<byte> { 3, 3, 0xfe, 0xff, 0xff, 0xff, 0x9a, 0x78, 0x56, 0x34, 0x12, 0, 0, 0, 7, 0 };
        frame.AddRange(Encoding.UTF8.GetBytes("东风x"));
        MessageDate msg = new MessageDate(frame.ToArray());
        Assert.Equal(-2, msg.ReadInt32());
        Assert.Equal(0x123456789AL, msg.ReadInt64());
        Assert.Equal("东风x", msg.ReadString());
    }
}

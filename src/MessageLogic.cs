/*
 * Decodes room and desk messages into the static Room and Desk state, raises events for the UI and
 * keeps the game phase. Each frame passed to DealMessage first reaches event_MessageArrivaled.
 * Only room 2_11 and desk 3_2 and 3_3 are then decoded, each reading its fields strictly in wire
 * order. GameState and G_SuanFenOverState are shared static fields: the phase methods move
 * GameState, and OnGameOver returns the after-round action that the last desk message stored.
 */
using System;

/// <summary>
/// 房间, 桌子和玩家消息的解码 (2_11, 3_2, 3_3), 事件, 以及游戏状态.
/// </summary>
public static class MessageLogic
{
    public static event Action<MessageDate> event_MessageArrivaled;
    public static event Action event_ClearGame;
    public static event Action<int, int, CurrRoomInfo, string> event_DecodeMsg_2_11;
    public static event Action<int, string> event_Desk;
    public static event Action<Player, int> event_DeskPlayerChangeInfo;
    public static event Action<bool> event_Score;

    /// <summary>
    /// 一局结束后的动作, 由桌子消息设置 (0 = 无, 8 = 进下一桌并马上准备)
    /// </summary>
    public static int G_SuanFenOverState = 0;

    /// <summary>
    /// 0 不在游戏中, 1 游戏中, 2 算分中
    /// </summary>
    public static int GameState = 0;

    public static void OnGameStart()
    {
        GameState = 1;
    }

    public static void OnGameSuanFen()
    {
        GameState = 2;
    }

    public static void OnSuanFenOver()
    {
        GameState = 0;
    }

    /// <summary>
    /// 结束游戏状态, 返回一局后待做的动作 (0 = 无)
    /// </summary>
    public static int OnGameOver()
    {
        GameState = 0;
        return G_SuanFenOverState;
    }

    /// <summary>
    /// 战绩面板开关 (UIMainOper 的战绩按钮)
    /// </summary>
    public static void OnScore(bool show)
    {
        if (event_Score != null)
        {
            event_Score(show);
        }
    }

    /// <summary>
    /// 入桌请求, 三个 int32 (值由服务器定义)
    /// </summary>
    public static void SendMsg_3_1(int val0, int val1, int val2)
    {
        // SendMessage writes to the connection opened in MessageManage.Start; before that the
        // static stream is null and the send throws.
        MessageDate sendmsg = new MessageDate();
        MessageManage.InitMessageHead(sendmsg, MessageCmdName.MSG_DESK, 1);
        sendmsg.WriteDate(val0);
        sendmsg.WriteDate(val1);
        sendmsg.WriteDate(val2);
        MessageManage.SendMessage(sendmsg);
    }

    /// <summary>
    /// MessageManage 在主线程对每条收到的消息调用
    /// </summary>
    public static void DealMessage(MessageDate msg)
    {
        // A listener that reads from msg moves its shared cursor, so the decoders below would
        // start at the wrong field.
        if (event_MessageArrivaled != null)
        {
            event_MessageArrivaled(msg);
        }

        if (msg.MessageCmd == MessageCmdName.MSG_ROOM && msg.MessageSCmd == 11)
        {
            DecodeMsg_2_11(msg);
        }
        else if (msg.MessageCmd == MessageCmdName.MSG_DESK && msg.MessageSCmd == 2)
        {
            DecodeMsg_3_2(msg);
        }
        else if (msg.MessageCmd == MessageCmdName.MSG_DESK && msg.MessageSCmd == 3)
        {
            DecodeMsg_3_3(msg);
        }
    }

    static void DecodeMsg_2_11(MessageDate msg)
    {
        int ret = msg.ReadInt32();
        int opt = msg.ReadInt32();
        Room.currRoomInfo.coinType = msg.ReadInt32();
        string desc = msg.ReadString();

        if (event_DecodeMsg_2_11 != null)
        {
            event_DecodeMsg_2_11(ret, opt, Room.currRoomInfo, desc);
        }
    }

    static void DecodeMsg_3_2(MessageDate msg)
    {
        byte type = msg.ReadByte();
        Desk.MySite = msg.ReadByte();
        Desk.DeskType = msg.ReadInt32();
        Desk.DeskPwd = msg.ReadInt32();
        Desk.BaseRate = msg.ReadInt32();
        // Each 3_2 overwrites the after-round action, so OnGameOver returns whatever the latest
        // desk message carried.
        G_SuanFenOverState = msg.ReadInt32();
        string desc = msg.ReadString();

        //4 坐下, 3 自己离开
        if (type == 4)
        {
            Desk.Seated = true;
        }
        else if (type == 3)
        {
            Desk.Seated = false;
        }

        if (event_Desk != null)
        {
            event_Desk(type, desc);
        }
        // Leaving clears the game only after the desk event, so desk listeners still see the old
        // game state.
        if (type == 3 && event_ClearGame != null)
        {
            event_ClearGame();
        }
    }

    static void DecodeMsg_3_3(MessageDate msg)
    {
        // The first byte is a seat id that Desk maps to a list index, and the fields below are
        // written into that existing Players entry rather than into a new Player.
        Player p = Desk.Players[Desk.GetPlayerIndexBySiteId(msg.ReadByte())];
        byte type = msg.ReadByte();
        p.Uid = msg.ReadInt32();
        p.Nick = msg.ReadString();
        p.m_Coin0 = msg.ReadInt64();
        p.m_Coin5 = msg.ReadInt64();
        p.m_Coin6 = msg.ReadInt64();
        p.HeadImgName = msg.ReadString();
        p.SoundID = msg.ReadByte();
        p.State = msg.ReadByte();

        //21 = 离开
        if (event_DeskPlayerChangeInfo != null)
        {
            event_DeskPlayerChangeInfo(p, type);
        }
    }
}

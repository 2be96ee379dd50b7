/*
 * Handles one command group of the game protocol in both directions. Incoming messages reach
 * DealGameMsg through the MessageLogic event and are sent by sub-command to a DealMsg_4_N reader.
 * That reader reads its fields in wire order, converts server seat ids to logical player indices
 * with Desk.GetPlayerIndexBySiteId, and passes the results to GameRun, UiOptButt, MJHelper or
 * UISuanfen. The SendMsg_4_N methods build outgoing messages of the same group by writing the
 * header, appending fields, then sending. Reads are sequential, so each reader must consume every
 * field, used or not, in the sender's order and width.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameMsg : MonoBehaviour
{
    #region 单例模式
    private static GameMsg self = null;
    public static GameMsg Self
    {
        get { return self; }
    }

    void Start()
    {
        // Handlers are subscribed here and removed when a clear-game event arrives or this object
        // is destroyed, so each Start without a matching clear adds another subscription.
        self = this;

        MessageLogic.event_MessageArrivaled += DealGameMsg;
        MessageLogic.event_ClearGame += MessageLogic_event_ClearGame;
    }
    #endregion

    void MessageLogic_event_ClearGame()
    {
        MessageLogic.event_MessageArrivaled -= DealGameMsg;
        MessageLogic.event_ClearGame -= MessageLogic_event_ClearGame;
    }
    void OnDestroy()
    {
        MessageLogic_event_ClearGame();
    }

    /// <summary>
    /// Only the MSG_SMALLGAMER_AREANAME_2014 command is handled; other commands and unlisted
    /// sub-commands are dropped without reading. Nothing is handled until Start has set self.
    /// </summary>
    void DealGameMsg(MessageDate msg)
    {
        if (self == null)
        {
            return;
        }

        switch (msg.MessageCmd)
        {
            case MessageCmdName.MSG_SMALLGAMER_AREANAME_2014:
                switch (msg.MessageSCmd)
                {
                    case 1:
                        DealMsg_4_1(msg);
                        break;
                    case 10:
                        DealMsg_4_10(msg);
                        break;
                    case 12:
                        DealMsg_4_12(msg);
                        break;
                    case 13:
                        DealMsg_4_13(msg);
                        break;
                    case 14:
                        DealMsg_4_14(msg);
                        break;
                    case 20:
                        DealMsg_4_20(msg);
                        break;
                    case 21:
                        DealMsg_4_21(msg);
                        break;
                    case 22:
                        DealMsg_4_22(msg);
                        break;
                    case 49:
                        DealMsg_4_49(msg);
                        break;
                    case 50:
                        DealMsg_4_50(msg);
                        break;
                    case 60:
                        DealMsg_4_60(msg);
                        break;
                    case 100:
                        DealMsg_4_100(msg);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// The payload is a single state byte: READY when isReady is true, otherwise WAIT.
    /// </summary>
    public void SendMsg_4_1(bool isReady)
    {
        //消息
        MessageDate sendmsg = new MessageDate();

        //初始化
        MessageManage.InitMessageHead(sendmsg, MessageCmdName.MSG_SMALLGAMER_AREANAME_2014, 1);

        //消息
        byte state = (byte)PlayerState.WAIT;
        if (isReady)
        {
            state = (byte)PlayerState.READY;
        }

        sendmsg.WriteDate(state);

        //发送
        MessageManage.SendMessage(sendmsg);
    }

    /// <summary>
    /// The body carries only this client's own seat id.
    /// </summary>
    public void SendMsg_4_10()
    { 
        //消息
        MessageDate sendmsg = new MessageDate();

        //初始化
        MessageManage.InitMessageHead(sendmsg, MessageCmdName.MSG_SMALLGAMER_AREANAME_2014, 10);

        //消息
        byte playerIndex = Desk.GetMySiteID();
        sendmsg.WriteDate(playerIndex);

        //发送
        MessageManage.SendMessage(sendmsg);
    }

    /// <summary>
    /// Writes the seat id first and then paonum; DealMsg_4_14 reads a seat byte and a count byte in
    /// that same order.
    /// </summary>
    public void SendMsg_4_13(byte paonum)
    {
        //消息
        MessageDate sendmsg = new MessageDate();

        //初始化
        MessageManage.InitMessageHead(sendmsg, MessageCmdName.MSG_SMALLGAMER_AREANAME_2014, 13);

        //消息
        byte playerIndex = Desk.GetMySiteID();
        sendmsg.WriteDate(playerIndex);
        sendmsg.WriteDate(paonum);

        //发送
        MessageManage.SendMessage(sendmsg);
    }

    /// <summary>
    /// The body is four bytes: seat, operation, tile and a trailing zero. DealMsg_4_21 reads the
    /// same four-byte layout.
    /// </summary>
    public void SendMsg_4_21(PaiOper oper, byte pai)
    {
        //消息
        MessageDate sendmsg = new MessageDate();

        //初始化
        MessageManage.InitMessageHead(sendmsg, MessageCmdName.MSG_SMALLGAMER_AREANAME_2014, 21);

        //消息
        byte playerIndex = Desk.GetMySiteID();
        sendmsg.WriteDate(playerIndex);
        sendmsg.WriteDate((byte)oper);
        sendmsg.WriteDate(pai);
        sendmsg.WriteDate((byte)0);

        //发送
        MessageManage.SendMessage(sendmsg);
    }

    /// <summary>
    /// Writes the seat id followed by a zero byte.
    /// </summary>
    public void SendMsg_4_22()
    {
        //消息
        MessageDate sendmsg = new MessageDate();

        //初始化
        MessageManage.InitMessageHead(sendmsg, MessageCmdName.MSG_SMALLGAMER_AREANAME_2014, 22);

        //消息
        byte playerIndex = Desk.GetMySiteID();
        sendmsg.WriteDate(playerIndex);
        sendmsg.WriteDate((byte)0);

        //发送
        MessageManage.SendMessage(sendmsg);
    }

    public void SendMsg_4_100()
    {
        //消息
        MessageDate sendmsg = new MessageDate();

        //初始化
        MessageManage.InitMessageHead(sendmsg, MessageCmdName.MSG_SMALLGAMER_AREANAME_2014, 100);

        //消息
        sendmsg.WriteDate((byte)1);

        //发送
        MessageManage.SendMessage(sendmsg);
    }

    /// <summary>
    /// The seat byte is read before the state byte, and the seat is converted to a logical index
    /// before GameRun is told.
    /// </summary>
    private void DealMsg_4_1(MessageDate msg)//准备信号
    {
        byte playerIndex = msg.ReadByte();
        byte readyState = msg.ReadByte();

        byte logicIndex = Desk.GetPlayerIndexBySiteId(playerIndex);

        GameRun.Self.G_PlayerReady(logicIndex, readyState);
    }

    /// <summary>
    /// Wire order is banker seat, starting seat, four bytes for d, fengquan, wall count, then that
    /// many wall tiles. Only the starting index, d and the wall reach GameRun.
    /// </summary>
    private void DealMsg_4_10(MessageDate msg)//开局
    {
        byte bankerPlayerIndex = msg.ReadByte();
        byte startPlayerIndex = msg.ReadByte();
        byte[] d = new byte[4];
        d[0] = msg.ReadByte();
        d[1] = msg.ReadByte();
        d[2] = msg.ReadByte();
        d[3] = msg.ReadByte();
        byte fengquan = msg.ReadByte();
        byte wallPaiNum = msg.ReadByte();
        List<byte> wallPai = new List<byte>();
        for (int i = 0; i < wallPaiNum; i++)
        {
            wallPai.Add(msg.ReadByte());
        }

        byte bankerLogicIndex = Desk.GetPlayerIndexBySiteId(bankerPlayerIndex);
        byte startLogicIndex = Desk.GetPlayerIndexBySiteId(startPlayerIndex);

        //服务器初始化的时候不给，所以暂时需要依靠客户端进行初始化牌的数据
        if (bankerLogicIndex == 0)
        {
            byte pp;
            int i1, i2;
            // 100 random swaps of two wall positions, each from 0 to wallPaiNum - 1. A wallPaiNum
            // of 0 makes the modulo throw.
            for (int i = 0; i < 100; i++)//摸牌次数
            {
                i1 = UnityEngine.Random.Range(0, wallPaiNum);
                i1 = i1 % wallPaiNum;
                i2 = UnityEngine.Random.Range(0, wallPaiNum);
                i2 = i2 % wallPaiNum;
                pp = wallPai[i1];
                wallPai[i1] = wallPai[i2];
                wallPai[i2] = pp;
            }
        }
        // The wall passed here is shuffled only when the banker maps to logical index 0; otherwise
        // it is in server order.
        GameRun.Self.G_Begin(startLogicIndex, d, wallPai);
    }
    /// <summary>
    /// Four int32 values arrive in this order, and only the first is forwarded.
    /// </summary>
    private void DealMsg_4_12(MessageDate msg)
    {
        int Caifu = msg.ReadInt32();
        int xianghang = msg.ReadInt32();
        int dijin = msg.ReadInt32();
        int baopaofen = msg.ReadInt32();
        GameRun.Self.G_SetCaifu(Caifu);
    }

    /// <summary>
    /// A count byte is followed by that many operation bytes. A count of zero gives UiOptButt an
    /// empty list.
    /// </summary>
    private void DealMsg_4_13(MessageDate msg)
    {
        byte OperNum = msg.ReadByte();
        List<byte> operDate = new List<byte>();
        for (byte i = 0; i < OperNum; i++)
        {
            operDate.Add(msg.ReadByte());
        }

        UiOptButt.Self.GetShowButt(operDate);
    }

    private void DealMsg_4_14(MessageDate msg)
    {
        byte playerIndex1 = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
        byte paonum = msg.ReadByte();
        UiOptButt.Self.ShowPaoEff(playerIndex1, paonum);
    }
    /// <summary>
    /// Field widths are mixed here: the seat is a byte, the operation an int32, pai1 a byte and pai
    /// an int32. Reading any of them at another width would shift every later field.
    /// </summary>
    private void DealMsg_4_20(MessageDate msg)
    {
        //开局12张和岭上花自己摸牌
        byte playerIndex = msg.ReadByte();
        PaiOper oper = (PaiOper)msg.ReadInt32();
        byte pai1 = msg.ReadByte();
        int pai = msg.ReadInt32();


        byte logicIndex = Desk.GetPlayerIndexBySiteId(playerIndex);

        GameRun.Self.G_Qipai(logicIndex, oper, pai1, pai);
    }

    private void DealMsg_4_21(MessageDate msg)
    {
        //大家知道的打牌操作
        byte playerIndex = msg.ReadByte();
        PaiOper oper = (PaiOper)msg.ReadByte();
        byte chupai1 = msg.ReadByte();
        // Read so the fourth byte is consumed, even though only the first tile goes to GameRun.
        byte chupai2 = msg.ReadByte();

        byte logicIndex = Desk.GetPlayerIndexBySiteId(playerIndex);

        GameRun.Self.G_Oper(logicIndex, oper, chupai1);
    }

    private void DealMsg_4_22(MessageDate msg)
    {
        //能操作可以胡自己摸牌
        byte playerIndex = msg.ReadByte();
        byte opertate = msg.ReadByte();
        // The three int64 values are consumed but not forwarded; only the operation byte reaches
        // MJHelper.
        long hu = msg.ReadInt64();
        long gang = msg.ReadInt64();
        long peng = msg.ReadInt64();

        MJHelper.AskHuCallBack(opertate);
    }

    private void DealMsg_4_49(MessageDate msg)//剩余牌以及抠牌
    {
        // Number of per-player blocks. Each block is a seat byte, a total tile count, then
        // run-length pairs of tile and repeat count.
        byte PlayersPaiNum = msg.ReadByte();
        // Indexed by logical player; a player left out of the message stays null.
        List<byte>[] PlayersPai = new List<byte>[4];
        for (byte i = 0; i < PlayersPaiNum; i++)
        {
            byte playerIndex = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
            PlayersPai[playerIndex] = new List<byte>();
            byte leftPaiNum = msg.ReadByte();

            byte pai;
            byte paiNum;
            byte readNum = 0;
            // Reads pairs until the repeat counts add up to the total. For example, a total of 5
            // with pairs (a,2) and (b,3) reads two pairs and stores a,a,b,b,b.
            while (readNum < leftPaiNum)
            {
                pai = msg.ReadByte();
                paiNum = msg.ReadByte();
                for (int j = 0; j < paiNum; j++)
                {
                    PlayersPai[playerIndex].Add(pai);
                }
                readNum += paiNum;
            }
        }

        // The wall list follows all player blocks.
        byte WallPaiNum = msg.ReadByte();
        List<byte> WallPai = new List<byte>();
        for (int i = 0; i < WallPaiNum; i++)
        {
            WallPai.Add(msg.ReadByte());
        }
        // Open-kong blocks follow, each a seat byte, a count and that many tiles, stored by
        // logical index like PlayersPai.
        byte MingGangNum = msg.ReadByte();
        List<byte>[] MingGangDate = new List<byte>[4];
        for (byte i = 0; i < MingGangNum; i++)
        {
            byte playerIndex = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
            MingGangDate[playerIndex] = new List<byte>();
            byte ganglist = msg.ReadByte();
            for (byte j = 0; j < ganglist; j++)
            {
                MingGangDate[playerIndex].Add(msg.ReadByte());
            }
        }

        GameRun.Self.G_SetLeftPai(PlayersPai, MingGangDate, WallPai);
    }

    private void DealMsg_4_50(MessageDate msg)
    {
        byte suanfenleixing = msg.ReadByte();
        // A settlement type of 2 ends the round through G_Huangzhuang without reading the rest of
        // the message.
        if (suanfenleixing == 2)
        {
            GameRun.Self.G_Huangzhuang();
            return;
        }
        byte wintype = msg.ReadByte();

        int dijin = msg.ReadInt32();
        int beilv = msg.ReadInt32();
        int xianghang = msg.ReadInt32();

        byte losePlayerIndex = msg.ReadByte();
        byte GangloseplayerIndex = msg.ReadByte();
        byte PaoloseplayerIndex = msg.ReadByte();
        byte winPlayerIndex = msg.ReadByte();

        long hu = msg.ReadInt64();
        long gang = msg.ReadInt64();
        long pao = msg.ReadInt64();

        byte specialNum = msg.ReadByte();
        List<byte> specialType = new List<byte>();

        byte specialPai;
        byte specialPainum;
        byte specialRead = 0;
        // Run-length decoding, the same as in DealMsg_4_49: pairs are read until their repeat
        // counts reach specialNum.
        while (specialRead < specialNum)
        {
            specialPai = msg.ReadByte();
            specialPainum = msg.ReadByte();
            for (int j = 0; j < specialPainum; j++)
            {
                specialType.Add(specialPai);
            }
            specialRead += specialPainum;
        }

        byte agang = msg.ReadByte();
        byte mgang = msg.ReadByte();
        byte flag = msg.ReadByte();

        byte PlayerNum = msg.ReadByte();

        RETSuanfen suanfendate = new RETSuanfen();

        //设置翻型
        suanfendate.SetHutype(hu, gang, pao);

        byte[] playerIndexArr = new byte[PlayerNum];
        int[] xiapao = new int[PlayerNum];

        byte anagang = 0;
        byte amgang = 0;
        // The loop counter is used as the seat id. Each seat's logical index goes into
        // playerIndexArr, and seat-ordered values go into xiapao.
        for (byte i = 0; i < PlayerNum; i++)
        {
            int xiapaofen = msg.ReadInt32();
            int huizong = msg.ReadInt32();

            long defen = msg.ReadInt64();
            long defenfan = msg.ReadInt64();
            byte pinghu = msg.ReadByte();
            byte angang = msg.ReadByte();
            byte dianganghua = msg.ReadByte();
            byte bagangNum = msg.ReadByte();
            byte dianganNum = msg.ReadByte();
            byte agangNum = msg.ReadByte();

            playerIndexArr[i] = Desk.GetPlayerIndexBySiteId(i);
            xiapao[i] = xiapaofen;

            suanfendate.Caifubeilv = GameString.cnString.Sf_djjb + ":" + beilv.ToString();
            suanfendate.Fangjiandijin = GameString.cnString.Sf_fdjin + ":" + dijin.ToString();
            suanfendate.userNames[playerIndexArr[i]] = Desk.Players[playerIndexArr[i]].Nick;
            // winPlayerIndex is a seat id, so it is compared with the seat counter, not with the
            // logical index.
            if (winPlayerIndex == i)//赢家
            {
                suanfendate.defen[playerIndexArr[i]] = "+" + defen.ToString();
                suanfendate.AddAniString(playerIndexArr[i], GameString.cnString.Sf_pinghu, (int)pinghu, 1, "+");
                suanfendate.AddXiaPao(playerIndexArr[i], GameString.cnString.Sf_xiapao, xiapaofen, 1, "+");
                if (PaiArr.CurrDachupai != null)
                {
                    suanfendate.AddAniString(playerIndexArr[i], GameString.cnString.Sf_agang, (int)dianganghua, 1, "+");
                    suanfendate.AddAniString(playerIndexArr[i], GameString.cnString.Sf_mgang, (int)angang, 1, "+");
                }
                else
                {
                    suanfendate.AddAniString(playerIndexArr[i], GameString.cnString.Sf_agang, (int)dianganghua, 1, "+");
                    suanfendate.AddAniString(playerIndexArr[i], GameString.cnString.Sf_mgang, (int)angang, 1, "+");
                }

            }
            else
            {
                suanfendate.defen[playerIndexArr[i]] = defen.ToString();
                // Losers get a placeholder animation line with value -1 where the winner gets the
                // pinghu line.
                suanfendate.AddAniString(playerIndexArr[i], "", -1, 1, "");
                suanfendate.AddXiaPao(playerIndexArr[i], GameString.cnString.Sf_xiapao, xiapaofen, 1, "-");
                // A loser's kong values are shown only when no discard is current or when the
                // loser is UISuanfen's current operating player. Every other loser shows zero for
                // both.
                if (PaiArr.CurrDachupai == null)
                {
                    suanfendate.AddAniString(playerIndexArr[i], GameString.cnString.Sf_agang, (int)dianganghua, 1, "-");
                    suanfendate.AddAniString(playerIndexArr[i], GameString.cnString.Sf_mgang, (int)angang, 1, "-");
                }
                else if (playerIndexArr[i] == UISuanfen.Self.curroptplay)
                {
                    suanfendate.AddAniString(playerIndexArr[i], GameString.cnString.Sf_agang, (int)dianganghua, 1, "-");
                    suanfendate.AddAniString(playerIndexArr[i], GameString.cnString.Sf_mgang, (int)angang, 1, "-");
                }
                else
                {
                    suanfendate.AddAniString(playerIndexArr[i], GameString.cnString.Sf_agang, 0, 1, "-");
                    suanfendate.AddAniString(playerIndexArr[i], GameString.cnString.Sf_mgang, 0, 1, "-");
                }
            }
            // Stores the magnitude only, so a defen of -30 is kept as 30; the sign survives only
            // in the defen string.
            suanfendate.defenlong[playerIndexArr[i]] = (long)Mathf.Abs(defen);
        }

        // Each loser's total is its own xiapao plus the winner's. For example, 2 and 3 give a heji
        // text of 5 followed by Sf_fan. winPlayerIndex indexes the seat-ordered xiapao array, so
        // it must be below PlayerNum.
        for (byte i = 0; i < PlayerNum; i++)
        {
            if (i != winPlayerIndex)
            {
                suanfendate.chumen[playerIndexArr[i]] = GameString.cnString.Sf_heji + (xiapao[i] + xiapao[winPlayerIndex]).ToString() + GameString.cnString.Sf_fan;
            }
        }
        // Converted to a logical index, the same as the per-player arrays in suanfendate.
        suanfendate.WinnerIndex = playerIndexArr[winPlayerIndex];
        GameRun.Self.G_Suanfen(suanfendate, specialType, agang);
    }
    /// <summary>
    /// Rebuilds the table after a reconnect from one message. The fields are per-seat tile counts,
    /// this player's tiles, held-back tiles, kongs, per-player shown tiles, discard state and
    /// per-player pao values.
    /// </summary>
    private void DealMsg_4_60(MessageDate msg)
    {
        byte playersNum = msg.ReadByte();

        //每个玩家剩余牌个数
        byte[] playerPaiNum = new byte[4];
        byte[] playerLogicPaiNum = new byte[4];
        msg.ReadDate(ref playerPaiNum);

        byte playerIndex;
        // Re-indexes the four per-seat counts into logical order, so playerLogicPaiNum[0] holds
        // logical player 0's count.
        for (byte i = 0; i < 4; i++)
        {
            playerIndex = Desk.GetPlayerIndexBySiteId(i);
            playerLogicPaiNum[playerIndex] = playerPaiNum[i];
        }

        //当前玩家剩余牌
        List<byte> MyLeftPai = new List<byte>();
        // playerIndex is reused here as a running tile count for the run-length pairs. Reading
        // stops once it reaches logical player 0's tile count.
        playerIndex = 0;
        while (playerIndex < playerLogicPaiNum[0])
        {
            byte paidate = msg.ReadByte();
            byte paiNum = msg.ReadByte();
            for (int i = 0; i < paiNum; i++)
            {
                MyLeftPai.Add(paidate);
            }
            playerIndex += paiNum;
        }

        //扣牌
        byte[] koupai = new byte[4];
        msg.ReadDate(ref koupai);

        byte baseshu = msg.ReadByte();//露牌是基于几手牌
        byte mingGangNum = msg.ReadByte();
        List<byte> mingGangDate = new List<byte>();

        for (int i = 0; i < mingGangNum; i++)
        {
            mingGangDate.Add(msg.ReadByte());
        }

        byte myGangNum = msg.ReadByte();
        List<byte> myGangAdd = new List<byte>();

        for (int i = 0; i < myGangNum; i++)
        {
            byte paidate = msg.ReadByte();
            // A kong tile already listed among the open kongs is skipped. For example, open kongs
            // {x} and own kongs {x, y} leave myGangAdd as {y}.
            if (!mingGangDate.Contains(paidate))//如果包含了明杠的牌，就不要了
            {
                myGangAdd.Add(paidate);
            }
        }

        byte PlayerLNum = msg.ReadByte();
        List<byte[]> PlayersLpai = new List<byte[]>();
        for (int i = 0; i < PlayerLNum; i++)
        {
            byte[] everyPlayerLpai = new byte[4];
            msg.ReadDate(ref everyPlayerLpai);
            PlayersLpai.Add(everyPlayerLpai);
        }

        byte paoNum = msg.ReadByte();
        byte chupaiNum = msg.ReadByte();
        byte chupaiPlayer = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
        int hutype = msg.ReadInt32();

        byte playernum = msg.ReadByte();
        byte[] paoPlayerIndex = new byte[playernum];
        byte[] xiapaoPlayer = new byte[playernum];
        // The counter is the seat id; each value is stored at that seat's logical index, so
        // xiapaoPlayer is filled in logical order.
        for (byte i = 0; i < playernum; i++)
        {
            paoPlayerIndex[i] = Desk.GetPlayerIndexBySiteId(i);
            xiapaoPlayer[paoPlayerIndex[i]] = msg.ReadByte();
        }
        GameRun.Self.G_ReConnect(playerLogicPaiNum, MyLeftPai, chupaiNum, chupaiPlayer, koupai, baseshu,
            mingGangDate, myGangAdd, hutype, PlayersLpai, paoNum, xiapaoPlayer);
    }
    /// <summary>
    /// A value of 1 only raises UISuanfen's needSend4_100 flag. A value of 2 resets the game and
    /// shows operation panel 2 when MessageLogic.OnGameOver returns 0. Any other value does
    /// nothing.
    /// </summary>
    private void DealMsg_4_100(MessageDate msg)
    {
        byte continueGame = msg.ReadByte();
        if (continueGame == 1)
        {
            UISuanfen.Self.needSend4_100 = true;
        }
        if (continueGame == 2)
        {
            GameRun.Self.G_Init();
            if (MessageLogic.OnGameOver() == 0)
                UIMainOper.Self.ShowGameOper(2);
        }

    }
}

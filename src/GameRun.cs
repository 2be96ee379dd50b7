/*
 * Runs one round of a four-seat Majiang table on the client: in Start this MonoBehaviour collects
 * the DeskPai, HandsPai, DachuPai, CpgPai and BuhuaPai components on its own object and subscribes
 * to static Majiang input events and MessageLogic events. The G_ methods are called with server
 * results; they update those areas and the MJHelper state, then hand timing to coroutines that
 * animate. Once an animation ends, the coroutine asks MJHelper and UIOperHelper which operations
 * player index 0, the local seat throughout this code, may take. Choices go out through GameMsg.
 * currGameState is set to 1 by G_Init, 2 by G_Begin and 3 by G_Suanfen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameRun : MonoBehaviour
{
    DeskPai playerDeskPai; //所有牌
    public HandsPai playerHandsPai;
    DachuPai playerDachupai;
    CpgPai playerCpgPai;
    BuhuaPai playerBuhuaPai;
    public Material deskMian; //桌面材质

    /// <summary>
    /// Public lists filled from outside; in G_ReConnect the PiziArr field, not a parameter, is what
    /// MJHelper.ReConncet receives.
    /// </summary>
    public List<byte> LaiziArr; //本局癞子数组
    public List<byte> PiziArr;   //本局精子数组

    public List<Majiang> bianse;

    /// <summary>
    /// Keeps the local player's operation state; it is reset in G_Init, fed in G_Begin, G_Qipai,
    /// G_Oper and G_ReConnect, and queried by the coroutines.
    /// </summary>
    MJHelper mjHelper = new MJHelper();

    /// <summary>
    /// Set to 1 by G_Init, 2 by G_Begin and 3 by G_Suanfen; MessageLogic_event_Desk case 4 reads it
    /// through CurrGameState.
    /// </summary>
    private int currGameState = 1;

    /// <summary>
    /// Starts at 1, is reset to 1 by G_Init, and is replaced by G_SetCaifu or G_ReConnect, which
    /// push it to UILaizi and JiabeiAni.
    /// </summary>
    public int CaifuPower = 1;

    /// <summary>
    /// Holds the first GameRun whose Start ran; later instances do not replace it, and the message
    /// handlers return early while it is null.
    /// </summary>
    private static GameRun self = null;
    public static GameRun Self
    {
        get { return GameRun.self; }
    }

    public int CurrGameState
    {
        get { return currGameState; }
    }
    // Use this for initialization
    void Start()
    {
        if (self == null)
        {
            self = this;
        }

        // All five areas must sit on the same GameObject as this component; every G_ method and
        // coroutine calls them without null checks.
        playerDeskPai = GetComponent<DeskPai>();
        playerHandsPai = GetComponent<HandsPai>();
        playerDachupai = GetComponent<DachuPai>();
        playerCpgPai = GetComponent<CpgPai>();
        playerBuhuaPai = GetComponent<BuhuaPai>();

        // The events are static, so they outlive this object; MessageLogic_event_ClearGame removes
        // every handler added here.
        Majiang.paiClick += Majiang_paiClick;
        Majiang.paiMouseIn += Majiang_paiMouseIn;
        Majiang.paiMouseOut += Majiang_paiMouseOut;
        MessageLogic.event_DecodeMsg_2_11 += MessageLogic_event_DecodeMsg_2_11;
        MessageLogic.event_Desk += MessageLogic_event_Desk;
        MessageLogic.event_DeskPlayerChangeInfo += MessageLogic_event_DeskPlayerChangeInfo;

        MessageLogic.event_ClearGame += MessageLogic_event_ClearGame;
        // ReSize runs 0.1 seconds later instead of inside Start.
        StartCoroutine(laterInit());
    }

    IEnumerator laterInit()
    {
        yield return new WaitForSeconds(0.1f);
        UIPad.ReSize();
    }
    /// <summary>
    /// Unsubscribes all seven handlers, including itself; removing a handler that is no longer
    /// attached does nothing in C#, so the later call from OnDestroy after an earlier ClearGame
    /// event is harmless.
    /// </summary>
    void MessageLogic_event_ClearGame()
    {
        Majiang.paiClick -= Majiang_paiClick;
        Majiang.paiMouseIn -= Majiang_paiMouseIn;
        Majiang.paiMouseOut -= Majiang_paiMouseOut;
        MessageLogic.event_DecodeMsg_2_11 -= MessageLogic_event_DecodeMsg_2_11;
        MessageLogic.event_Desk -= MessageLogic_event_Desk;
        MessageLogic.event_DeskPlayerChangeInfo -= MessageLogic_event_DeskPlayerChangeInfo;
        MessageLogic.event_ClearGame -= MessageLogic_event_ClearGame;
    }
    void OnDestroy()
    {
        // Without this, the static events would keep calling handlers on a destroyed component.
        MessageLogic_event_ClearGame();
    }

    void MessageLogic_event_DecodeMsg_2_11(int ret, int opt, CurrRoomInfo roomInfo, string desc)
    {
        if (self == null)
        {
            return;
        }
        // Only the combination ret 1 with opt 2 hides the main operation panel, the countdown and
        // the tip; any other values do nothing.
        if((ret == 1)&&(opt == 2))
        {
            
            UIMainOper.Self.Hide();
            UIDaojishi.Self.Hide();

            UIFrmTips.Self.HideTip();
            
        }
    }

    void MessageLogic_event_ChangeDeskColor(byte type, int index)
    {
        if (self == null)
        {
            return;
        }
    }

    void MessageLogic_event_DeskPlayerChangeInfo(Player p, int type)
    {
        if (self == null)
        {
            return;
        }

        // Type 21 hides the user panel for any player except index 0; every other type shows that
        // player's info.
        switch (type)
        {
            case 21:
                {
                    if ((p.PlayerIndex != 0) && (UIUserInfo.Self != null))
                    {
                        UIUserInfo.Self.HideUser(p.PlayerIndex);
                    }
                }
                break;
            default:
                {
                    if (UIUserInfo.Self != null)
                    {
                        UIUserInfo.Self.ShowUserInfo(p.PlayerIndex);
                    }
                }
                break;
        }
    }

    void MessageLogic_event_Desk(int type, string desc)
    {
        if (self == null)
        {
            return;
        }

        switch (type)
        {
            case 1:
                {
                    // The 4_1 message goes out only when MessageLogic.G_SuanFenOverState is 8; the
                    // panel logic below runs either way.
                    if (MessageLogic.G_SuanFenOverState == 8)
                    {
                        GameMsg.Self.SendMsg_4_1(true);
                    }
                    
                    // DeskType 0 hides the operation panel and tip; any other DeskType shows tip 3
                    // and the operation panel.
                    if (Desk.DeskType == 0)
                    {
                        UIMainOper.Self.Hide();
                        UIFrmTips.Self.HideTip();
                    }
                    else
                    {
                        UIFrmTips.Self.ShowTip(3, 0f);
                        UIMainOper.Self.ShowGameOper(1);
                    }
                        
                }
                break;
            case 2:

                GameMsg.Self.SendMsg_4_1(true);
                break;
            case 4:
                {
                    // The operation panel is skipped once G_Suanfen has set the state to 3; the
                    // tip still shows, picked by whether DeskPwd is 0.
                    if (GameRun.Self.CurrGameState != 3)
                    {
                        UIMainOper.Self.ShowGameOper(1);
                    }
                    if (Desk.DeskPwd == 0)
                    {
                        UIFrmTips.Self.ShowTip(2, 4f);
                    }
                    else
                    {
                        UIFrmTips.Self.ShowTip(4, 4f);
                    }
                }
                break;
            case 5:
                {
                    // Guarded on UIFrmTips only; UIMainOper.Self is still called without a check.
                    if (UIFrmTips.Self != null)
                    {
                        UIFrmTips.Self.ShowTip(1, -1f);
                        UIMainOper.Self.Hide();
                    }
                }
                break;

        }
    }


    /// <summary>
    /// Acts only when HandsPai allows a discard and this Majiang has events enabled, so disabled
    /// pai and clicks out of turn are ignored.
    /// </summary>
    void Majiang_paiClick(Majiang mj)
    {
        if (playerHandsPai.CanChupai && mj.EventsEnable)
        {
            // The message is sent and the discard is animated locally right away; for that reason
            // G_Oper skips the discard animation when the server echoes an OPER_CHUPAI for index
            // 0.
            GameMsg.Self.SendMsg_4_21(PaiOper.OPER_CHUPAI, mj.PaiVal);

            UIOperHelper.Self.Hide();
            StartCoroutine(playDapaiAni(0, mj.PaiVal));

            SoundHelper.Self.PlaySound("mouseClick", SoundType.majiangSound);
        }
    }
    /// <summary>
    /// The left end comes from BuhuaPai and the right end from HandsPai for the given player index.
    /// </summary>
    public Majiang GetFarLeftPai(byte playerindex)
    {
        return playerBuhuaPai.GetFarPai(playerindex);
    }
    public Majiang GetFarRightPai(byte playerindex)
    {
        return playerHandsPai.GetFarPai(playerindex);
    }
    /// <summary>
    /// When the countdown runs out, a random pai from the local hand goes through the click
    /// handler, so the same CanChupai and EventsEnable checks apply.
    /// </summary>
    public void DaojishiOver()
    {
        Majiang_paiClick(playerHandsPai.GetMyHandRandomPai());
    }

    /// <summary>
    /// Marks the pai selected and asks all four table areas to recolour their pai matching the same
    /// PaiVal.
    /// </summary>
    void Majiang_paiMouseIn(Majiang mj)
    {
        mj.ISelected = true;
        playerDachupai.FindPaiChangecol(mj.PaiVal);
        playerCpgPai.FindPaiChangecol(mj.PaiVal);
        playerBuhuaPai.FindPaiChangecol(mj.PaiVal);
        playerDeskPai.FindPaiChangecol(mj.PaiVal);
        SoundHelper.Self.PlaySound("mouseIn", SoundType.majiangSound);
    }

    void Majiang_paiMouseOut(Majiang mj)
    {
        mj.ISelected = false;
    }

    /// <summary>
    /// Turned on in G_Qipai once fewer than 10 pai are left and cleared only by G_Init; it is
    /// passed to each MJHelper check during the round.
    /// </summary>
    bool flgHaidilaoqian = false;

    /// <summary>
    /// Resets state, every area, MJHelper, CaifuPower and the remaining-count flag before a new
    /// round.
    /// </summary>
    public void G_Init()
    {
        currGameState = 1;
        playerDeskPai.Init();
        playerHandsPai.Init();
        playerDachupai.Init();
        playerCpgPai.Init();
        playerBuhuaPai.Init();
        mjHelper.Init();

        UiOptButt.Self.Init();
        CaifuPower = 1;

        flgHaidilaoqian = false;
        DeskShowOper.Self.Init();

        UILaizi.Self.Hide();

    }
    public void G_PlayerReady(byte playerindex, byte state)
    {
        Desk.Players[playerindex].State = state;
    }

    /// <summary>
    /// The full pai list goes to MJHelper and the local hand at once; the deal animation started
    /// here only reveals it over time.
    /// </summary>
    public void G_Begin(byte zhuangIdx, byte[] saizi, List<byte> paiArr)
    {
        MessageLogic.OnGameStart();
        UIMainOper.Self.Hide();
        UIFrmTips.Self.HideTip();
        SoundHelper.Self.SetSmoothSound(SoundType.backSound, 0.5f, 100);
        currGameState = 2;
        mjHelper.AddPai(paiArr);
        playerDeskPai.SetSaiziArr(zhuangIdx, saizi);
        playerHandsPai.SetPlayerHandsPai(0, paiArr);
        StartCoroutine(playFapaiAni(zhuangIdx, saizi));
        DeskShowOper.Self.ShowSeat(zhuangIdx);
    }

    public void G_SetCaifu(int caifu)
    {
        CaifuPower = caifu;
        UILaizi.Self.ShowLaizi();
        UILaizi.Self.SetBeilv(CaifuPower);
        JiabeiAni.Self.SetBeilv(CaifuPower);
        UILaizi.Self.ShowBeilv();
    }
    /// <summary>
    /// For index 0 with a non-zero pai, MJHelper records the pai before any animation runs.
    /// </summary>
    public void G_Qipai(byte playerIndex, PaiOper oper, byte pai, int leftnum)
    {

        if ((playerIndex == 0) && (pai != 0))
        {
            mjHelper.AddPai(oper, pai);
        }


        DeskShowOper.Self.ShowLeftPai(leftnum);


        // For example, leftnum 9 sets the flag; once set it stays on for the rest of the round.
        if (leftnum < 10)
        {
            flgHaidilaoqian = true;
        }
        // A pai of 0 plays no draw animation; the local hand is re-enabled, and for index 0
        // MJHelper checks self-drawn options with pai 0 and the 8-second countdown starts.
        if (pai == 0)
        {

            foreach (Majiang mj in playerHandsPai.MyPaiArr)
            {
                mj.EventsEnable = true;
            }
            if (playerIndex == 0)
            {
                
                mjHelper.CheckOperZimo(0, flgHaidilaoqian);
                UIOperHelper.Self.CheckOper(false);

                UIDaojishi.Self.ShowOper(2, 8);
            }
        }
        else
        {
            StartCoroutine(playQipaiAni(playerIndex, oper, pai));
        }

        DeskShowOper.Self.ShowOper(playerIndex);
    }

    public void G_Oper(byte playerIndex, PaiOper oper, byte pai)
    {
        UIDaojishi.Self.Hide();

        // Only the local player's operations change MJHelper; other seats just get effects, sound
        // and animation.
        if (playerIndex == 0)
        {
            mjHelper.Oper(oper, pai);
        }
        EffectHelper.Self.ShowOperEffect(playerIndex, oper);

        SoundHelper.Self.OperPaiSound(playerIndex, oper, pai);

        DeskShowOper.Self.ShowOper(playerIndex);
        switch (oper)
        {
            case PaiOper.OPER_CHUPAI:
                // The local discard was already animated by Majiang_paiClick, so only other seats
                // animate here.
                if (playerIndex != 0)
                {
                    StartCoroutine(playDapaiAni(playerIndex, pai));
                }
                break;
            case PaiOper.OPER_PENG:
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_AGANG:
                StartCoroutine(playOperAni(playerIndex, oper, pai));
                break;
            case PaiOper.OPER_BUHUA:
                StartCoroutine(playLzgangAni(playerIndex, oper, pai));
                break;
            case PaiOper.OPER_TING:
                break;
            case PaiOper.OPER_JIABEI:
                break;
            case PaiOper.OPER_HU:
                {
                    // After OPER_HU the local hand stops taking clicks and visible pai switch to
                    // 3D before HandsPai shows the winning hand.
                    foreach (Majiang mj in playerHandsPai.MyPaiArr)
                    {
                        mj.EventsEnable = false;
                        if (mj.Visible)
                        {
                            mj.To3D = true;
                        }
                    }

                    playerHandsPai.PlayerHu(playerIndex);
                }
                break;
            case PaiOper.OPER_ZHAHU:
                break;
        }
    }

    public void G_Suanfen(RETSuanfen sf, List<byte> winpaiarr, byte lastpai)
    {
        MessageLogic.OnGameSuanFen();
        // State 3 stops MessageLogic_event_Desk case 4 from reopening the operation panel.
        currGameState = 3;

        UIMainOper.Self.Hide();
        playerHandsPai.SetPlayerLeftPai(sf.WinnerIndex, winpaiarr, lastpai);

        // The winner's pai from each area are copied into sf before the animation starts, so
        // UISuanfen receives them at the end of it.
        sf.buhua = playerBuhuaPai.GetPlayerPai(sf.WinnerIndex);
        sf.hands = playerHandsPai.GetPlayerPai(sf.WinnerIndex);
        sf.cpg = playerCpgPai.GetPlayerPai(sf.WinnerIndex);
        sf.Anindex = playerCpgPai.GetAngangIndex(sf.WinnerIndex);
          

        StartCoroutine(playSuanfenAni(sf));
    }

    public void G_ReConnect(byte[] hands, List<byte> mypai, byte leftNum, byte zhuangidx, byte[] saizi, byte pizi,
        List<byte> laiziArr, List<byte> gangArr, int caifu,
        List<byte[]> dachuArr, byte waitfor, byte[] paoallnum)
    {
             // Each dachuArr entry is read as [oper, seat id, pai]; seat ids map to player indexes
             // through plidxArr, built from Desk.GetPlayerIndexBySiteId.
             int dachuNum = dachuArr.Count;
        // Counts gang and BuhuaPai-type records; it is passed to DeskPai.ReConncet.
        int guoNum = 0;
        CaifuPower = caifu;
        MessageLogic.OnGameStart();

        UIMainOper.Self.Hide();
        UIFrmTips.Self.HideTip();

        UiOptButt.Self.RecShowPeff(paoallnum);

        DeskShowOper.Self.ShowSeat(zhuangidx);
        List<byte>[] pArr = new List<byte>[4];
        List<byte>[] buArr = new List<byte>[4];
        List<byte>[] gaArr = new List<byte>[4];
        List<PaiOper>[] opArr = new List<PaiOper>[4];

        for (int i = 0; i < 4; i++)
        {
            pArr[i] = new List<byte>();
            buArr[i] = new List<byte>();
            gaArr[i] = new List<byte>();
            opArr[i] = new List<PaiOper>();
        }

        byte[] plidxArr = new byte[4];

        for (byte i = 0; i < 4; i++)
        {
            plidxArr[i] = Desk.GetPlayerIndexBySiteId(i);
        }
        for (int i = 0; i < dachuNum; i++)
        {
            // A first byte of 0 marks a record already consumed by an earlier PENG, MGANG or AGANG
            // record, so the loop skips it.
            if (dachuArr[i][0] > 0)
            {
                PaiOper oper = (PaiOper)dachuArr[i][0];
                byte plidx = plidxArr[dachuArr[i][1]];
                switch (oper)
                {
                    case PaiOper.OPER_CHUPAI:
                        pArr[plidx].Add(dachuArr[i][2]);
                        break;
                    case PaiOper.OPER_PENG:
                        {
                            // PENG uses the next two records: the owner comes from record i+1 and
                            // the stored pai is the smallest of the three, e.g. 7, 5, 6 gives 5;
                            // both following records are then zeroed, so dachuArr must hold at
                            // least two records after it.
                            byte plidx1 = plidxArr[dachuArr[i + 1][1]];
                            byte lastPai = dachuArr[i][2];
                            if (dachuArr[i + 1][2] < lastPai)
                            {
                                lastPai = dachuArr[i + 1][2];
                            }
                            if (dachuArr[i + 2][2] < lastPai)
                            {
                                lastPai = dachuArr[i + 2][2];
                            }
                            gaArr[plidx1].Add(lastPai);
                            opArr[plidx1].Add(oper);
                            dachuArr[i + 1][0] = 0;
                            dachuArr[i + 2][0] = 0;
                        }
                        break;
                    case PaiOper.OPER_MGANG:
                        {

                            // MGANG takes its owner from record i+1 and zeroes the next three
                            // records, so three records must follow it.
                            byte plidx1 = plidxArr[dachuArr[i + 1][1]];
                            gaArr[plidx1].Add(dachuArr[i][2]);
                            opArr[plidx1].Add(oper);
                            dachuArr[i + 1][0] = 0;
                            dachuArr[i + 2][0] = 0;
                            dachuArr[i + 3][0] = 0;
                            guoNum++;
                            break;
                        }
                    case PaiOper.OPER_BGANG:
                        // BGANG is a single record owned by its own seat and consumes nothing
                        // after it.
                        gaArr[plidx].Add(dachuArr[i][2]);
                        opArr[plidx].Add(oper);
                        guoNum++;
                        break;
                    case PaiOper.OPER_AGANG:
                        // AGANG stays with its own seat but, like MGANG, zeroes the next three
                        // records.
                        gaArr[plidx].Add(dachuArr[i][2]);
                        opArr[plidx].Add(oper);
                        dachuArr[i + 1][0] = 0;
                        dachuArr[i + 2][0] = 0;
                        dachuArr[i + 3][0] = 0;
                        guoNum++;
                        break;
                    case PaiOper.OPER_PIZI:
                    case PaiOper.OPER_LAIZIG:
                    case PaiOper.OPER_BUHUA:
                        buArr[plidx].Add(dachuArr[i][2]);
                        guoNum++;
                        break;
                }
              
            }
        }
        // 100 is the value DachuPai receives when waitfor is 0 or 1; above 1, the seat of the last
        // dachuArr record is used, which requires dachuArr to be non-empty.
        byte plidxFor = 100;
        if (waitfor > 1)
        {
            plidxFor = plidxArr[dachuArr[dachuArr.Count - 1][1]];
        }
        playerHandsPai.ReConncet(hands, mypai);
        playerCpgPai.ReConnect(gaArr, opArr);
        playerDeskPai.ReConncet(zhuangidx, saizi, leftNum, guoNum, pizi);
        playerDachupai.ReConncet(pArr, plidxFor);
        mjHelper.ReConncet(laiziArr, PiziArr, mypai, gaArr[0], opArr[0]);

        UILaizi.Self.ShowLaizi();
        UILaizi.Self.SetBeilv(CaifuPower);
        JiabeiAni.Self.SetBeilv(CaifuPower);
        UILaizi.Self.ShowBeilv();

        // waitfor 1 restarts the 8-second local countdown; waitfor 2 sends OPER_GUO with pai 0.
        if (waitfor == 1)
        {
            UIDaojishi.Self.ShowOper(2, 8);
        }
        else if (waitfor == 2)
        {
            GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0);
        }
    }

    /// <summary>
    /// The steps are spaced 1.5, 0.7, 2, 1 and 0.5 seconds apart, so the score panel opens about
    /// 5.7 seconds after G_Suanfen.
    /// </summary>
    IEnumerator playSuanfenAni(RETSuanfen sf)
    {
        yield return new WaitForSeconds(1.5f);

        playerHandsPai.playhuDaoPaiAnim(sf.WinnerIndex);

        yield return new WaitForSeconds(0.7f);
        CameraAni.Self.PlayHuAnim(sf.WinnerIndex);

        yield return new WaitForSeconds(2f);

        SoundHelper.Self.SetSmoothSound(SoundType.backSound, 0f, 100);

        yield return new WaitForSeconds(1f);


        playerHandsPai.PlayDaoPaiAnim(sf.WinnerIndex);
        yield return new WaitForSeconds(0.5f);
        SoundHelper.Self.PlaySound("hupai", SoundType.uiSound); 
        

        UISuanfen.Self.ShowSuanfen(sf, false);
    }
    /// <summary>
    /// DeskPai is accepted but not forwarded; only the hands and CpgPai areas receive their lists.
    /// </summary>
    public void G_SetLeftPai(List<byte>[] PlayerHandpai, List<byte>[] PlayeragangPai, List<byte> DeskPai)
    {
        playerHandsPai.SetLeftPai(PlayerHandpai);
        playerCpgPai.SetLeftPai(PlayeragangPai);
    }
    public void G_Huangzhuang()
    {
        UIMainOper.Self.Hide();
        StartCoroutine(huanzhaung());
    }
    /// <summary>
    /// Visible local pai go 3D, the effect runs for 5 seconds, and 3 seconds in the hands animation
    /// starts; after 2 more seconds and one frame, UISuanfen opens with no sf and true.
    /// </summary>
    IEnumerator huanzhaung()
    { 
        foreach(Majiang mj in playerHandsPai.MyPaiArr)
        {
            if(mj.Visible)
            {
                mj.To3D = true;
            }
        }

        EffectHelper.Self.ShowEffect(EffectNameIndex.Huang, this.gameObject.transform, 5f);

        yield return new WaitForSeconds(3f);
        playerHandsPai.PlayDaoPaiAnim(10);
        yield return new WaitForSeconds(2f);

        yield return 1;

        UISuanfen.Self.ShowSuanfen(null, true);
    }
    IEnumerator playFapaiAni(byte zhuangIdx, byte[] saizi)
    {
        // Gap between deal steps; the dice get 1.5 seconds after the desk animation and 0.5
        // seconds of show time.
        float aniDeltaTime = 0.1f;
        transform.animation.Play("DeskAni1");
        yield return new WaitForSeconds(0.2f);
        SoundHelper.Self.PlaySound("begin", SoundType.deskSound);
        yield return new WaitForSeconds(0.3f);
        playerDeskPai.Show();
        yield return new WaitForSeconds(1.2f);

        Saizi.Self.Play(saizi[0], saizi[1], 1.5f);
        SoundHelper.Self.PlaySound("saizi", SoundType.deskSound);
        yield return new WaitForSeconds(1.5f);

        // Three rounds of four seats, each taking 4 pai into hand slots starting at i*4+1, i.e. 1,
        // 5 and 9, so every seat gets slots 1 to 12.
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                playerDeskPai.Fapai(4, true);
                playerHandsPai.Fapai(zhuangIdx, (i * 4 + 1), 4);
                zhuangIdx = (byte)((zhuangIdx + 1) % 4);
                yield return new WaitForSeconds(aniDeltaTime);
            }
        }

        // After twelve steps zhuangIdx has wrapped back to the starting seat, since 12 % 4 is 0;
        // that seat takes slots 13 and 0, and the next three seats take slot 13 each.
        playerDeskPai.Fapai(0);
        playerDeskPai.Fapai(3);
        playerHandsPai.Fapai(zhuangIdx, 13, 1);
        playerHandsPai.Fapai(zhuangIdx, 0, 1);

        zhuangIdx = (byte)((zhuangIdx + 1) % 4);
        yield return new WaitForSeconds(aniDeltaTime);

        for (int i = 0; i < 3; i++)
        {
            playerDeskPai.Fapai(1, true);
            playerHandsPai.Fapai(zhuangIdx, 13, 1);
            zhuangIdx = (byte)((zhuangIdx + 1) % 4);
            yield return new WaitForSeconds(aniDeltaTime);
        }

        yield return new WaitForSeconds(1f);
        playerHandsPai.SortHandsPai(0, true);

        // The 4_10 message goes out only after the full deal and the sort of the local hand.
        GameMsg.Self.SendMsg_4_10();

    }
    /// <summary>
    /// 翻了两张牌后，开始翻癞子
    /// </summary>
    IEnumerator playFanlaiziAni(byte pizi)
    {
        playerHandsPai.SetLaiziFlg(0);
        playerHandsPai.SortHandsPai(0, true);
        UILaizi.Self.ShowLaizi();
        yield return new WaitForSeconds(0.5f); 
    }

    /// <summary>
    /// Mid2Desk runs first, and yield return 1 waits one frame before the draw is shown.
    /// </summary>
    IEnumerator playQipaiAni(byte palyeridx, PaiOper oper, byte pai)
    {
        playerDachupai.Mid2Desk();
        float aniDeltaTime = 0.5f;
        yield return 1;
        
        if (oper == PaiOper.OPER_ZIMO)
        {
            playerDeskPai.Fapai(1, true);
            playerHandsPai.Qipai(palyeridx, oper, pai);
        }
        else if (oper == PaiOper.OPER_HAIDILAO)
        {
            playerDeskPai.Fapai(1, true);
            playerHandsPai.Qipai(palyeridx, oper, pai);
            if (palyeridx == 0)
            {
                foreach (Majiang mj in playerHandsPai.MyPaiArr)
                {
                    mj.EventsEnable = false;
                }
            }
        }
        else if ((oper == PaiOper.OPER_MGANG) || (oper == PaiOper.OPER_BGANG) || (oper == PaiOper.OPER_AGANG) || (oper == PaiOper.OPER_PIZI) || (oper == PaiOper.OPER_LAIZIG) || (oper == PaiOper.OPER_BUHUA))
        {
            // These operations call DeskPai.Fapai with false rather than true and, for the local
            // player, disable the hand and wait 0.3 seconds before the checks.
            playerDeskPai.Fapai(1, false);
            playerHandsPai.Qipai(palyeridx, oper, pai);
            if (palyeridx == 0)
            {
                foreach (Majiang mj in playerHandsPai.MyPaiArr)
                {
                    mj.EventsEnable = false;
                }

                yield return new WaitForSeconds(0.3f);
            }
        }
        if (palyeridx == 0)
        {
            // OPER_HAIDILAO runs its own MJHelper check and leaves the hand disabled; other draws
            // check self-drawn options, start the 8-second countdown and re-enable the hand 0.2
            // seconds later.
            if (oper == PaiOper.OPER_HAIDILAO)
            {
                    mjHelper.CheckHaidinao(pai);
                    UIOperHelper.Self.CheckOper(true);
            }
            else
            {

                mjHelper.CheckOperZimo(pai, flgHaidilaoqian);
                UIOperHelper.Self.CheckOper(false);

                UIDaojishi.Self.ShowOper(2, 8);

                yield return new WaitForSeconds(0.2f);
                foreach (Majiang mj in playerHandsPai.MyPaiArr)
                {
                    mj.EventsEnable = true;
                }
            }

        }
    }


    IEnumerator playOperAni(byte playIndex, PaiOper oper, byte pai)
    {
        playerHandsPai.HideOperPai(playIndex, oper, pai);
        playerCpgPai.ShowOper(playIndex, oper, pai);
        playerHandsPai.SortHandsPai(playIndex, false);
        // Every operation played here except OPER_BGANG also hides the DachuPai display.
        if (oper != PaiOper.OPER_BGANG)
        {
            playerDachupai.Hide();
        }
        yield return 1;
        // After the local player's operation leaves them able to discard, options are checked
        // without hu; after another seat's BGANG, the local player is checked against
        // PaiArr.CurrDachupai.
        if ((playIndex == 0) && (playerHandsPai.CanChupai))
        { 
            mjHelper.CheckOperNoHu(flgHaidilaoqian);
            UIOperHelper.Self.CheckOper(false);

            UIDaojishi.Self.ShowOper(2, 8);
        
        }
        else if ((playIndex != 0) && (oper == PaiOper.OPER_BGANG))
        {
            mjHelper.CheckOperQG(PaiArr.CurrDachupai);
            UIOperHelper.Self.CheckOper(true);
        }
    }

    /// <summary>
    /// Called for index 0 from the click handler and for other seats from G_Oper; the hand is
    /// sorted 0.1 seconds later, passing true only for other seats.
    /// </summary>
    IEnumerator playDapaiAni(byte playIndex, byte val)
    {
        playerHandsPai.Chupai(playIndex, val);
        playerDachupai.Chupai(playIndex, val);
        SoundHelper.Self.playDapaiSound(val, Desk.Players[playIndex].SoundID);
        yield return new WaitForSeconds(0.1f);
        playerHandsPai.SortHandsPai(playIndex, playIndex != 0);
        // Only another seat's discard can give the local player an operation, so only then are
        // MJHelper and UIOperHelper asked.
        if (playIndex != 0)
        {
            mjHelper.CheckOper(PaiArr.CurrDachupai, flgHaidilaoqian);

            UIOperHelper.Self.CheckOper(true);
        }
    }

    /// <summary>
    /// Like playOperAni, but the pai moves to BuhuaPai and no operation check follows.
    /// </summary>
    IEnumerator playLzgangAni(byte playIndex, PaiOper oper, byte pai)
    {
        playerHandsPai.HideOperPai(playIndex, oper, pai);
        playerBuhuaPai.ShowOper(playIndex, oper, pai);
        playerHandsPai.SortHandsPai(playIndex, false);
        yield return 1;
    }
}

/*
 * Drives the end-of-hand settlement panel. Start caches the tile views, per-seat labels and
 * firework anchors once, then subscribes to screen-shape, score and clear-game events. ShowSuanfen
 * takes a RETSuanfen result and runs playSuanfenAni, which clears the panel, plays its tween in,
 * and fills in tiles, hu names and per-seat line items. It then counts each seat's score up digit
 * by digit through numberAni, launches rocket and explosion effects sized from UiOptButt values,
 * and hands control back to the game flow through messages. After that sequence, flgHaveZhanji
 * lets score events toggle the panel tween, and RETSuanfen turns flag words into a hu name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 结算翻数
/// </summary>
public class UISuanfen : PaiArr
{
    private UIPanel frmPanel;
    private UILabel Caifu;
    private UILabel fangjiandijin;
	/// <summary>
	/// 开房才需要发送
	/// </summary>
	public bool needSend4_100 = false;
    /// <summary>
    /// Stays false until a settlement sequence finishes, so MessageLogic_event_Score ignores score
    /// events while the animation is running.
    /// </summary>
    private bool flgHaveZhanji = false;
	
    public Transform Centertrans;
	
	private UITweener frmAniItween;
    /// <summary>
    /// Direction passed to the next frmAniItween.Play call in MessageLogic_event_Score. It is false
    /// right after the panel plays in and flips on each toggle.
    /// </summary>
    private bool currFrmState;
	
	public GameObject rokect;
	public GameObject[] boom;
	/// <summary>
	/// Set by the first instance whose Start runs; later instances leave it unchanged.
	/// </summary>
	private static UISuanfen self = null;
	public static UISuanfen Self{get{return self;}}
	/// <summary>
	/// Per-seat byte values indexed 0 to 3; playSuanfenAni adds two of them to size the firework
	/// volley.
	/// </summary>
	private byte[] GetPlayPaoNum{get{return UiOptButt.Self.keepPlayPao;}}
	/// <summary>
	/// The seat labelled with Sf_fangpao, whose value is added to the volley count when
	/// PaiArr.CurrDachupai is set. It is written through CurrOptPlay.
	/// </summary>
	public byte curroptplay;
	
	/// <summary>
	/// Filled in Start from the HandPai, CpgPai and Buhuapai children. Slot order matches the
	/// indexes of sf.hands, sf.cpg and sf.buhua.
	/// </summary>
	private List<Majiang> handarr = new List<Majiang>();
    private List<Majiang> cpgarr = new List<Majiang>();
    private List<Majiang> buhuarr = new List<Majiang>();
    private UILabel[] HuNameLable = new UILabel[4];
    private UILabel[] userName = new UILabel[4];
    /// <summary>
    /// Per seat, the uiFen0 to uiFen3 line-item transforms. anilb0 and anilb1 hold each item's
    /// Label0 and Label1 at the same indexes.
    /// </summary>
    private List<Transform>[] aniItems = new List<Transform>[4];
    private List<UILabel>[] anilb0 = new List<UILabel>[4];
    private List<UILabel>[] anilb1 = new List<UILabel>[4];
    private UILabel[] defen = new UILabel[4];

    /// <summary>
    /// Start and end gradient colours (bColor, eColor) for the winner's hu name; the b/e pairs
    /// below do the same for winner and loser labels.
    /// </summary>
    private Color32 bhuColor = new Color32(0xff, 0xef, 0x8f, 0xff);
    private Color32 ehuColor = new Color32(0x0a, 0xff, 0x98, 0xff);

    private Color32 bwinnick = new Color32(0xb7, 0xfe, 0xff, 0xff);
    private Color32 ewinnick = new Color32(0xb7, 0xff, 0xff, 0xff);
    private Color32 bwinjiben = new Color32(0xf9, 0xff, 0x1d, 0xff);
    private Color32 ewinjiben = new Color32(0xff, 0x5b, 0x00, 0xff);
    private Color32 bwinkaikou = new Color32(0xff, 0xf4, 0x37, 0xff);
    private Color32 ewinkaikou = new Color32(0xff, 0x9b, 0x00, 0xff);
    private Color32 bwinchumen = new Color32(0xff, 0xfb, 0x00, 0xff);
    private Color32 ewinchumen= new Color32(0xff, 0x5b, 0x00, 0xff);
    private Color32 bwindefen = new Color32(0xff, 0xb1, 0x00, 0xff);
    private Color32 ewindefen = new Color32(0xff, 0xf1, 0x00, 0xff);

    private Color32 blosenick = new Color32(0xb7, 0xfe, 0xff, 0xff);
    private Color32 elosenick = new Color32(0xb7, 0xff, 0xff, 0xff);
    private Color32 blosejiben = new Color32(0xcf, 0xfb, 0xff, 0xff);
    private Color32 elosejiben = new Color32(0x56, 0xff, 0xff, 0xff);
    private Color32 blosekaikou = new Color32(0xcf, 0xfb, 0xff, 0xff);
    private Color32 elosekaikou = new Color32(0x56, 0xff, 0xff, 0xff);
    private Color32 blosechumen = new Color32(0x00, 0xa9, 0xff, 0xff);
    private Color32 elosechumen= new Color32(0x00, 0x5f, 0xff, 0xff);
    private Color32 blosedefen = new Color32(0x00, 0xca, 0xff, 0xff);
    private Color32 elosedefen = new Color32(0x72, 0xca, 0xff, 0xff);
	
	/// <summary>
	/// Per-seat firework anchors: tous holds yanhua/play&lt;i&gt;/tou0, and diss and weis hold its
	/// dis0 and wei0 children. Rockets fly from tou toward dis, and explosions spawn at wei.
	/// </summary>
	private Transform[] tous= new Transform[4];
	private Transform[] diss= new Transform[4];
	private Transform[] weis= new Transform[4];
	
    #region ==============================================ONCE======================================================
    /// <summary>
    /// Every lookup here is by child name, and FindChild returns null for a missing child, so the
    /// prefab hierarchy must contain each of these names or the following GetComponent call throws.
    /// </summary>
    void Start()
    {
        // Unsubscribed together with the other two handlers in MessageLogic_event_ClearGame.
        UIPad.initScreenEvents += UIPad_initScreenEvents;
		GameString.Init();
        if (self == null) { self = this; }
        FindTransform("HandPai", handarr);
        FindTransform("CpgPai", cpgarr);
        FindTransform("Buhuapai", buhuarr);
        fangjiandijin = transform.FindChild("fangjiandijin").GetComponent<UILabel>();
        Caifu = gameObject.transform.FindChild("jiabei").GetComponent<UILabel>();

        //=================
        Transform[] tmp = new Transform[4];
        // Fills tmp with the user0 to user3 roots. Each root needs lbname, huName, lbdefen, and
        // uiFen0 to uiFen3, each of which has a Label0 and a Label1.
        FindTransform(tmp);
        for (int i = 0; i < tmp.Length; i++)
        {
            userName[i] = tmp[i].FindChild("lbname").GetComponent<UILabel>();
            HuNameLable[i] = tmp[i].FindChild("huName").GetComponent<UILabel>();
            defen[i] = tmp[i].FindChild("lbdefen").GetComponent<UILabel>();

            Transform[] tmp2 = new Transform[4];
            aniItems[i] = new List<Transform>();
            anilb0[i] = new List<UILabel>();
            anilb1[i] = new List<UILabel>();
            for (int j = 0; j < tmp2.Length; j++)
            {
                string str = "uiFen" + j;
                tmp2[j] = tmp[i].FindChild(str).GetComponent<Transform>();
                aniItems[i].Add(tmp2[j]);
                UILabel yy = aniItems[i][j].FindChild("Label0").GetComponent<UILabel>();
                anilb0[i].Add(yy);
                UILabel yy1 = aniItems[i][j].FindChild("Label1").GetComponent<UILabel>();
                anilb1[i].Add(yy1);
            }
        }

        frmPanel = transform.GetComponent<UIPanel>();
        frmAniItween = transform.GetComponent<UITweener>();

        Transform yanhua = transform.FindChild("yanhua").GetComponent<Transform>();
        for (int i = 0; i < 4; i++)
        {
        	Transform tmp1 = yanhua.FindChild("play" + i).GetComponent<Transform>();
        	
        	tous[i] = tmp1.FindChild("tou0").GetComponent<Transform>();
        	diss[i] = tous[i].FindChild("dis0").GetComponent<Transform>();
        	weis[i] = tous[i].FindChild("wei0").GetComponent<Transform>();
        }
        //=================
        foreach (Majiang mj in handarr){ mj.Visible = false; }
        foreach (Majiang mj in cpgarr){ mj.Visible = false; }
        foreach (Majiang mj in buhuarr) { mj.Visible = false; }

        //==================================
        frmAniItween.Play(false);
        // Score and clear-game handlers are registered last, once every cached reference exists.
        MessageLogic.event_Score += MessageLogic_event_Score;
        MessageLogic.event_ClearGame += MessageLogic_event_ClearGame;
    }

    /// <summary>
    /// Detaches all three handlers. It runs on clear-game and again from OnDestroy; removing a
    /// delegate that is not subscribed leaves the event unchanged.
    /// </summary>
    private void MessageLogic_event_ClearGame()
    {
        UIPad.initScreenEvents -= UIPad_initScreenEvents;
        MessageLogic.event_Score -= MessageLogic_event_Score;
        MessageLogic.event_ClearGame -= MessageLogic_event_ClearGame;
    }
    void OnDestroy()
    {
        MessageLogic_event_ClearGame();
    }

	/// <summary>
	/// The Maybe_16x9, Maybe_5x3, Maybe_16x10 and Maybe_3x2 shapes scale the centre to 0.9,
	/// Maybe_4x3 scales it to 0.8, and any other shape keeps its current scale.
	/// </summary>
	void UIPad_initScreenEvents(ScreenType stype)
	{
		switch(stype)
		{
		case ScreenType.Maybe_16x9:
		case ScreenType.Maybe_5x3:
		case ScreenType.Maybe_16x10:
		case ScreenType.Maybe_3x2:
			Centertrans.localScale = new Vector3(0.9f, 0.9f, 0.9f);
			break;
		case ScreenType.Maybe_4x3:
			Centertrans.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			break;
		default: break;
		}
	}
      
    /// <summary>
    /// Toggles the panel tween once a settlement has been shown. The first call after
    /// playSuanfenAni plays with false, the next with true, and so on. The bool argument is not
    /// read.
    /// </summary>
    private void MessageLogic_event_Score(bool boo)
    {
        if (flgHaveZhanji)
        {
            frmAniItween.Play(currFrmState);
            currFrmState = !currFrmState;
        }
    }

    /// <summary>
    /// Acts only while currFrmState is false, so a close click only ever plays the tween with
    /// false.
    /// </summary>
    private void sm_close_click()
    {
        if (!currFrmState) { MessageLogic_event_Score(false); }
    }
    #endregion
    /// <summary>
    /// Appends each Majiang found under the named child to list without clearing it first.
    /// </summary>
    private void FindTransform(string name, List<Majiang> list)
    {
        Transform controlObj = gameObject.transform.FindChild(name).GetComponent<Transform>();
        Majiang[] tmp = controlObj.GetComponentsInChildren<Majiang>();
        foreach (Majiang mj in tmp)
        {
            list.Add(mj);
        }
    }

    private void FindTransform(Transform[] tmp)
    {
        for (int i = 0; i < tmp.Length; i++)
        {
            string str = "user" + i;
            tmp[i] = gameObject.transform.FindChild(str).GetComponent<Transform>();
        }
    }

    /// <summary>
    /// Runs as a coroutine, so the caller continues at once.
    /// </summary>
    private void ShowBoom(byte paonum)
    {
    	StartCoroutine(showboomani(paonum));
    }
	
    /// <summary>
    /// For each seat up to paonum, it launches a rocket 0.1 s apart and lets each fly for 1 s. It
    /// then removes the rockets, spawns boom[i] at each wei, and removes those after 0.5 s. paonum
    /// indexes tous, diss, weis and boom directly, so it must not exceed their lengths. Example:
    /// with 3 rockets, launches happen at 0, 0.1 and 0.2 s and the loop ends at 0.3 s. Removal
    /// starts at 1.21 s, just after the last flight ends at 1.2 s. A paonum of 0 spawns nothing but
    /// still waits 1.41 s.
    /// </summary>
    private IEnumerator  silianfapao(byte paonum)
    {
    	List<GameObject> tmp_tale = new List<GameObject>();
    	for (int i = 0;i < paonum;++i)
    	{
    		tmp_tale.Add(Instantiate(rokect) as GameObject);
    		tmp_tale[i].transform.parent = tous[i];
    		tmp_tale[i].transform.localPosition = new Vector3(0, 0, 0);
    		
    		this.moveboom(tmp_tale[i], 1, tous[i], diss[i]);
    		if((i%2) != 0)
    		{
    			SoundHelper.Self.PlaySound("tale1", SoundType.uiSound);
    		}
    		else
    		{
    			SoundHelper.Self.PlaySound("tale2", SoundType.uiSound);
    		}
    		yield return new WaitForSeconds(0.1f);	
    	}
    	
    	yield return new WaitForSeconds(0.91f);
    	
    	foreach(GameObject item in tmp_tale)
    	{
    		Destroy(item);
    		yield return new WaitForSeconds(0.1f);
    	}
  
    	List<GameObject> tmp_boom = new List<GameObject>();
    	for (int i = 0;i < paonum;++i)
    	{
    		tmp_boom.Add(Instantiate(boom[i]) as GameObject);
    		tmp_boom[i].transform.parent = weis[i];
    		tmp_boom[i].transform.localPosition = new Vector3(0, 0, 0);
    		if((i%2) != 0)
    		{
    			SoundHelper.Self.PlaySound("boom1", SoundType.uiSound);	
    		}
    		else
    		{
    			SoundHelper.Self.PlaySound("boom2", SoundType.uiSound);				
    		}
    		yield return new WaitForSeconds(0.1f);
    	}
    	
    	yield return new WaitForSeconds(0.5f);
    	
    	foreach(GameObject item in tmp_boom)
    	{
    		Destroy(item);
    		yield return new WaitForSeconds(0.1f);
    	}
    }   
    
    /// <summary>
    /// Up to four is a single volley. Above four, seats 0 to 3 fire first, and after 3 s the
    /// remainder fires, starting again at seat 0. Example: 6 fires 4 at once, then 2 three seconds
    /// later.
    /// </summary>
    private IEnumerator showboomani(byte paonum)
    {
    	if(paonum <= 4)
    	{
    		StartCoroutine(silianfapao(paonum));
    	}
    	else
    	{
    		StartCoroutine(silianfapao(4));
    		yield return new WaitForSeconds(3);
    		StartCoroutine(silianfapao((byte)(paonum - 4)));
    	}
    }
    
    /// <summary>
    /// Skips inactive objects and non-positive durations.
    /// </summary>
    private void moveboom(GameObject boom, float time, Transform tou, Transform wei)
    {
    	if(boom.active)
    	{
    		if(time > 0)
    		{
    			StartCoroutine(moveboomanim(boom, time, tou, wei));
    	    }
    	}
    }
    
    /// <summary>
    /// Moves boom linearly from tou's local position to wei's over time seconds, measured by
    /// Time.time. On the last frame the fraction can pass 1, but Vector3.Lerp clamps it, so the
    /// object ends on the target. Yielding a value such as 2 only waits one frame.
    /// </summary>
    private IEnumerator moveboomanim(GameObject boom, float time, Transform tou, Transform wei)
    {
    	float bTime = Time.time;
    	float val = 0;
    	float smoothval = 0;
    	
    	Vector3 toupos = tou.localPosition;
		Vector3 weipos = wei.localPosition;
		
    	while (val < time)
    	{
    		val = Time.time - bTime;
    		smoothval = val / time;
    		
    		boom.transform.localPosition = Vector3.Lerp(toupos, weipos, smoothval);
    		
    		yield return 2;
    	}
    }
    /// <summary>
    /// 做结算动画
    /// </summary>
    public void ShowSuanfen(RETSuanfen sf, bool isHuangzhuang)
    {
    	// Resets every meld tile's TurnRound before the animation; playSuanfenAni sets it again
    	// only for the groups listed in sf.Anindex.
    	foreach (Majiang mj in cpgarr)
        {
             mj.TurnRound = false;
        }
    	// The whole sequence runs as a coroutine, so ShowSuanfen returns immediately.
    	StartCoroutine(playSuanfenAni(sf, isHuangzhuang));
    }

    public byte CurrOptPlay
    {
        get { return curroptplay; }
        set { curroptplay = value; }
    }
    
    /// <summary>
    /// When isHuangzhuang is true, this coroutine does nothing: the panel, tiles, effects and the
    /// game-flow calls at the end are all skipped.
    /// </summary>
    private IEnumerator playSuanfenAni(RETSuanfen sf, bool isHuangzhuang)
    {
    	if (!isHuangzhuang)
    	{
    		// Clears everything left from the previous settlement (line items, tiles, names,
    		// scores and hu names) before the panel tweens in.
    		foreach (List<Transform> item in aniItems)
            {
                foreach (Transform trans in item)
                {
                    trans.gameObject.SetActive(false);
                }
            }
            foreach (Majiang mj in handarr)
            {
                mj.Visible = false;
            }
            foreach (Majiang mj in cpgarr)
            {
                mj.Visible = false;
            }
            foreach (Majiang mj in buhuarr)
            {
                mj.Visible = false;
            }
            foreach (UILabel item in userName)
            {
                item.text = string.Empty;
            }
            foreach (UILabel item in defen)
            {
                item.text = string.Empty;
            }
            foreach (UILabel item in defen)
            {
                item.text = string.Empty;
            }
            foreach (UILabel item in HuNameLable)
            {
                item.text = string.Empty;
            }
            yield return new WaitForSeconds(0.3f);
            
            frmAniItween.Play(true);
            // Reset so that the next MessageLogic_event_Score call plays the tween with false.
            currFrmState = false;
            yield return new WaitForSeconds(0.3f);
            
            //==========================>放炮胡
            byte countpaonum = 0;
            // When PaiArr.CurrDachupai is set, seat curroptplay shows Sf_fangpao and the winner
            // shows sf.HuName. The volley count is the winner's value plus curroptplay's value;
            // for example, 2 and 1 give 3.
            if(PaiArr.CurrDachupai != null)
            {
            	HuNameLable[curroptplay].text = GameString.cnString.Sf_fangpao;
            	HuNameLable[sf.WinnerIndex].text = sf.HuName;
            	countpaonum = (byte)(GetPlayPaoNum[sf.WinnerIndex] + GetPlayPaoNum[curroptplay]);
            }
            //==========================<
            //==========================>自摸
            else
            {
            	// Otherwise the winner shows Sf_zimo, and the count is the winner's value plus the
            	// largest value among the other three seats. Example: values {1, 3, 0, 2} with
            	// winner 0 give 1 + 3 = 4. The byte cast keeps only the low 8 bits of a sum above
            	// 255.
            	HuNameLable[sf.WinnerIndex].text = GameString.cnString.Sf_zimo;
            	byte max = 0;
            	for(byte i = 0;i < 4;++i)
            	{
            		if(i != sf.WinnerIndex)
            		{
            			if(max < GetPlayPaoNum[i])
            			{
            				max = GetPlayPaoNum[i];
            			}
            		}
            	}
            	countpaonum = (byte)(GetPlayPaoNum[sf.WinnerIndex] + max);
            }
            //==========================<
            HuNameLable[sf.WinnerIndex].bColor = bhuColor;
            HuNameLable[sf.WinnerIndex].eColor = ehuColor;
            Caifu.text = sf.Caifubeilv;
            fangjiandijin.text = sf.Fangjiandijin;

            byte idx = sf.WinnerIndex;
            // sf.hands, sf.buhua and sf.cpg are read by slot index, so each must have at least as
            // many entries as its view list. A zero value marks an empty slot, which stays hidden.
            for (int i = 0; i < handarr.Count; i++)
            {
                if (sf.hands[i] > 0)
                {
                    handarr[i].Visible = true;
                    handarr[i].PaiVal = sf.hands[i];
                    setLaiziFlgToPai(handarr[i]);
                }
            }
            for (int i = 0; i < buhuarr.Count; i++)
            {
                if (sf.buhua[i] > 0)
                {
                    buhuarr[i].Visible = true;
                    buhuarr[i].PaiVal = sf.buhua[i];
                    setLaiziFlgToPai(buhuarr[i]);
                }
            }
            for (int i = 0; i < cpgarr.Count; i++)
            {
                if (sf.cpg[i] > 0)
                {
                    cpgarr[i].Visible = true;
                    cpgarr[i].PaiVal = sf.cpg[i];
                    setLaiziFlgToPai(cpgarr[i]);
                }
            }
            // Each Anindex entry picks a group of four meld slots and sets TurnRound on its first
            // three. Example: entry 2 sets slots 8, 9 and 10.
            for (int i = 0; i < sf.Anindex.Count; i++)
            {
                int tmp = sf.Anindex[i] * 4;
                cpgarr[tmp].TurnRound = true;
                cpgarr[tmp + 1].TurnRound = true;
                cpgarr[tmp + 2].TurnRound = true;
            }
            // Every name first gets the loser colours and then the winner's label is recoloured,
            // so after the last pass only seat idx has the winner colours.
            for (int i = 0; i < 4; i++)
            {
                userName[i].text = sf.userNames[i];
                userName[i].bColor = blosenick;
                userName[i].eColor = elosenick;
                userName[idx].bColor = bwinnick;
                userName[idx].eColor = ewinnick;
            }
            // Reveals the winner's line items one by one with 0.5 s between them. Items with an
            // empty name still get their text set, but they stay hidden and add no delay. The
            // anilb lists have four slots, so each ani0 list may hold at most four entries.
            for (int i = 0; i < sf.ani0[idx].Count; i++)
            {
                anilb0[idx][i].text = sf.ani0[idx][i];
                anilb0[idx][i].bColor = bwinkaikou;
                anilb0[idx][i].eColor = ewinkaikou;
                anilb1[idx][i].text = sf.ani1[idx][i];
                anilb1[idx][i].bColor = bwinkaikou;
                anilb1[idx][i].eColor = ewinkaikou;
                if (!sf.ani0[idx][i].Equals(string.Empty))
                {
                    aniItems[idx][i].gameObject.SetActive(true);
                    aniItems[idx][i].animation.Play();
                    aniItems[idx][i].animation["uiSuanfen"].speed = 4f;
                    yield return new WaitForSeconds(0.5f);
                }
            }
            // The other seats' non-empty items all appear together, with no wait between them.
            for (int i = 0; i < 4; i++)
            {
                if (i != idx)
                {
                    for (int j = 0; j < sf.ani0[i].Count; j++)
                    {
                        if (!sf.ani0[i][j].Equals(string.Empty))
                        {
                            aniItems[i][j].gameObject.SetActive(true);
                            anilb0[i][j].text = sf.ani0[i][j];
                            anilb0[i][j].bColor = blosekaikou;
                            anilb0[i][j].eColor = elosekaikou;
                            anilb1[i][j].text = sf.ani1[i][j];
                            anilb1[i][j].bColor = blosekaikou;
                            anilb1[i][j].eColor = elosekaikou;

                            aniItems[i][j].animation.Play();
                            aniItems[i][j].animation["uiSuanfen"].speed = 4f;
                        }
                    }
                }
            }
            yield return new WaitForSeconds(0.5f);

            
            SoundHelper.Self.PlaySound("numAdd", SoundType.effectSound);
            // All four counters start at once and run from 0 to the absolute defenlong value. The
            // winner's counter gets a + prefix and the others get -.
            for (int i = 0; i < 4; i++)
            {
                if (i == idx)
                {
                    StartCoroutine(numberAni(defen[i], 0, System.Math.Abs(sf.defenlong[i]), "+", 2.2f));
                }
                else
                {
                    StartCoroutine(numberAni(defen[i], 0, System.Math.Abs(sf.defenlong[i]), "-", 2.2f));
                }
                defen[i].bColor = blosedefen;
                defen[i].eColor = elosedefen;
            }

            // The loop gave every seat the loser colours; the winner's are overridden here.
            defen[idx].bColor = bwindefen;
            defen[idx].eColor = ewindefen;

            // The 3 s wait lets the 2.2 s counters settle before the fireworks start.
            yield return new WaitForSeconds(3.0f);
            ShowBoom(countpaonum);
            
            yield return new WaitForSeconds(5.0f);
            // From this point, score events can toggle the panel; this immediate call plays the
            // tween with false.
            flgHaveZhanji = true;
            MessageLogic_event_Score(false);
            // At a desk, message 4_100 is sent only when needSend4_100 is set. Otherwise, if
            // G_SuanFenOverState is 8, message 3_1 is sent, or else if OnGameOver returns 0, game
            // operation 1 is shown. In every branch, G_Init, OnSuanFenOver and the
            // background-sound restore run afterward.
            if(Desk.IsInDesk())
            {
			    if(needSend4_100) 
			    {
			    	GameMsg.Self.SendMsg_4_100();
			    }
            }
            else if(MessageLogic.G_SuanFenOverState == 8)
            {
                MessageLogic.SendMsg_3_1(1, 0, 0);
            }
            else if (MessageLogic.OnGameOver() == 0)
            {
                UIMainOper.Self.ShowGameOper(1);
            }
            GameRun.Self.G_Init();
            MessageLogic.OnSuanFenOver();
    		SoundHelper.Self.SetSmoothSound(SoundType.backSound, 1.0f, 100);    	
    	}
    	
    }
    
    /// <summary>
    /// Rolls the label from num1 to num2 one digit at a time, starting from the rightmost. Both
    /// numbers are zero-padded to the same width, and time is split evenly across the digits. The
    /// leftmost digit instead gets maxNumTime. Example: 0 to 357 over 2.2 s gives the units 0.73 s,
    /// the tens 0.73 s and the hundreds 0.4 s. A zero target always reads +0 whatever Bstr is, and
    /// if num1 equals num2 the label is never written.
    /// </summary>
    private IEnumerator numberAni(UILabel lable, long num1, long num2, string Bstr, float time)
    {
        if (num2 == 0)
        {
            lable.text = "+0";
        }
        else
        {
            long beginNum = num1;
            long endNum = num2;
            string lable_bstr = Bstr;
            float maxNumTime = 0.4f;

            bool bPlayer = false;

            string str1 = num1.ToString();
            string str2 = num2.ToString();

            int len1 = str1.Length;
            int len2 = str2.Length;

            string tmpstr = string.Empty;
            int len0;
            if (len1 > len2) 
            { 
                len0 = len1; 
                for (int i = 0; i < (len0 - len2); i++) { tmpstr += "0"; }
                str2 = tmpstr + str2;
            }
            else
            {
                len0 = len2;
                for (int i = 0; i < (len0 - len1); i++) { tmpstr += "0"; }
                str1 = tmpstr + str1;
            }
            if (len0 > 0) { time = time / len0; }
            else { time = 0.3f; }

            int[] bEachNum = new int[len0];
            int[] eEachNum = new int[len0];
            for (int i = 0; i < len0; i++)
            {
                bEachNum[i] = int.Parse(str1[i].ToString());
            }
            for (int i = 0; i < len0; i++)
            {
                eEachNum[i] = int.Parse(str2[i].ToString());
            }

            int currlen = len0 - 1;

            if (num1 != num2) { bPlayer = true; }

            float passTime = 0f;
            float smoothval = 0;
            float midTime = Time.time;
            while (passTime < time)
            {
                passTime = Time.time - midTime;
                if (bPlayer)
                {
                    string numStr = string.Empty;

                    smoothval = passTime / time;
                    if (passTime < time)
                    {
                        // During its slot, a digit runs from its start to its end plus 20, taken
                        // modulo 10, so it wraps twice before reaching the target. Example: 0 to 7
                        // covers 0 to 27 and shows 0 to 9 twice, then 0 to 7. A computed 0 is
                        // shown as 1.
                        int tmpnum = (int)Mathf.Lerp(bEachNum[currlen], eEachNum[currlen] + 20, smoothval);
                        tmpnum = tmpnum % 10;

                        if (tmpnum == 0) { tmpnum = 1; }
                        
                        // The rolling digit is written only while building numStr and is then
                        // restored, so each frame's Lerp starts from the original digit.
                        int tmppnum = bEachNum[currlen];
                        bEachNum[currlen] = tmpnum;

                        for (int i = 0; i < bEachNum.Length; i++)
                        {
                            numStr += bEachNum[i];
                        }
                        bEachNum[currlen] = tmppnum;
                    }
                    else
                    {
                        // The slot is over: the digit is fixed at its target and the next place to
                        // the left begins with a fresh timer.
                        bEachNum[currlen] = eEachNum[currlen];
                        currlen--;
                        if (currlen <= -1) 
                        { 
                            numStr = endNum.ToString(); 
                            bPlayer = false;
                        }
                        else
                        {
                            passTime = 0f;
                            midTime = Time.time;
                            for (int i = 0; i < bEachNum.Length; i++)
                            {
                                numStr += bEachNum[i];
                            }
                        }
                        if (currlen == 0) { time = maxNumTime; }
                    }
                    // long.Parse drops the padding zeros, so while the units roll in 0 to 357, the
                    // label reads +0 to +9 rather than +000.
                    long showNum = long.Parse(numStr);
                    lable.text = lable_bstr + showNum.ToString();
                }
                yield return 2;
            }
            yield return 1;
        }
    }
    
    /// <summary>
    /// Applies one BackColorIndex to every tile view in all three lists.
    /// </summary>
    public void SetBackColor(int index)
    {
    	foreach (Majiang mj in handarr)
        {
            mj.BackColorIndex = index;
        }
        foreach (Majiang mj in cpgarr)
        {
            mj.BackColorIndex = index;
        }
        foreach (Majiang mj in buhuarr)
        {
            mj.BackColorIndex = index;
        }
    }
}
/// <summary>
/// Holds one settlement result: tile values per display slot, per-seat names, line items and
/// scores, and a hu name built from flag words.
/// </summary>
public class RETSuanfen
{
    /// <summary>
    /// Bit masks tested in SetHutype. FYS, JYS, PPH, QQR and PH are tested on hutype0; QYS,
    /// HAIDILAO, GANGKAI, QIANGGANG and YINGHU are tested on hutype1. HFO_QYS shares HFO_PH's value
    /// but is read from hutype1.
    /// </summary>
    private const long HFO_WIN = 0x8000;
    private const long HFO_FYS = 0x0040;//风一色
    private const long HFO_QQR = 0x0020;//全球人
    private const long HFO_JYS = 0x0010;
    private const long HFO_PPH = 0x0004;
    private const long HFO_PH = 0x0001;
    private const long YINGHU = 0x80000000;	//硬胡
    private const long ZIMO = 0x40000000;
    private const long DIANPAO = 0x20000000;
    private const long GANGKAI = 0x10000000;	//杠开
    private const long HAIDILAO = 0x08000000;	//海底捞
    private const long QIANGGANG = 0x04000000;	//抢杠
    private const long BUHUA = 0x02000000;	//补花
    private const long HFO_QYS = 0x0001;

    /// <summary>
    /// These lists start out null, so they must be assigned before playSuanfenAni reads them. A
    /// zero entry means an empty slot.
    /// </summary>
    public List<byte> hands;
    public List<byte> cpg;
    public List<byte> buhua;
    public string Caifubeilv;	//财富倍率
    public string Fangjiandijin;
    public bool XiaoPihu;
    public bool Yinghu;
    private string huname;
    /// <summary>
    /// Group numbers into cpg; each entry n marks slots n*4 to n*4+2.
    /// </summary>
    public List<byte> Anindex = new List<byte>();
    public byte WinnerIndex;
    public string[] userNames = new string[4];
    public string[] jishu = new string[4];
    public List<string>[] ani0 = new List<string>[4];	//子项名
    public List<string>[] ani1 = new List<string>[4];	//子项值
    public string[] chumen = new string[4];
    public string[] defen = new string[4];		//底数 = 点数 * 每底  (扣掉抽水)
    /// <summary>
    /// Only the absolute value is displayed; the sign shown comes from whether the seat is the
    /// winner.
    /// </summary>
    public long[] defenlong = new long[4];		//底数 = 点数 * 每底  (扣掉抽水)

    /// <summary>
    /// Creates the four per-seat item lists, so AddXiaPao and AddAniString can append to them
    /// directly.
    /// </summary>
    public RETSuanfen()
    {
        for (int i = 0; i < 4; i++)
        {
            ani0[i] = new List<string>();
            ani1[i] = new List<string>();
        }
    }

    public string HuName { get { return huname; } }

    /// <summary>
    /// Always appends the name. The value is val followed by Sf_ge when positive, Sf_meixia when
    /// zero, and empty when negative. Because the name is never empty, such an item is always
    /// shown.
    /// </summary>
    public void AddXiaPao(byte idx, string name, int val, byte type, string AddLose)
    {
        ani0[idx].Add(name);
        
        if (val > 0) { ani1[idx].Add(val.ToString() + GameString.cnString.Sf_ge); }
        else if (val == 0) { ani1[idx].Add(GameString.cnString.Sf_meixia); }
        else { ani1[idx].Add(string.Empty); }
    }

    /// <summary>
    /// Only type 1 appends anything; any other type leaves both lists unchanged. A positive val
    /// adds the name and AddLose followed by val, so "+" with 5 gives "+5". Zero or negative adds
    /// an empty pair, which keeps a hidden slot in place.
    /// </summary>
    public void AddAniString(byte idx, string name, int val, byte type, string AddLose)
    {
        if (type == 1)
        {
            if (val > 0)
            {
                ani0[idx].Add(name);
                ani1[idx].Add(AddLose + val);
            }
            else if (val == 0)
            {
                ani0[idx].Add(string.Empty);
                ani1[idx].Add(string.Empty);
            }
            else
            {
                ani0[idx].Add(string.Empty);
                ani1[idx].Add(string.Empty);
            }
        }
    }

    /// <summary>
    /// Builds huname in this order: the first match among FengYiSe, JiangYiSe and QingYiSe; then
    /// PengPengHu; then the first of QuanQiuRen, HaiDiLao and GangKai; PiHu only if nothing matched
    /// so far; and QiangGang last. Example: HFO_PPH in hutype0 with GANGKAI in hutype1 gives
    /// PengPengHu followed by GangKai. XiaoPihu and Yinghu are only ever set to true here, never
    /// cleared.
    /// </summary>
    public void SetHutype(long hutype0, long hutype1, long hutype2)
    {
        huname = string.Empty;
        if ((hutype0 & HFO_FYS) > 0) { huname = GameString.cnString.Hu_FengYiSe; }
        else if ((hutype0 & HFO_JYS) > 0) { huname = GameString.cnString.Hu_JiangYiSe; }
        else if ((hutype1 & HFO_QYS) > 0) { huname = GameString.cnString.Hu_QingYiSe; }
        if ((hutype0 & HFO_PPH) > 0) { huname += GameString.cnString.Hu_PengPengHu; }
        if ((hutype0 & HFO_QQR) > 0) { huname += GameString.cnString.Hu_QuanQiuRen; }
        else if ((hutype1 & HAIDILAO) > 0) { huname += GameString.cnString.Hu_HaiDiLao; }
        else if ((hutype1 & GANGKAI) > 0) { huname += GameString.cnString.Hu_GangKai; }
        if (huname.Equals(string.Empty))
        {
            if ((hutype0 & HFO_PH) > 0)
            {
                huname += GameString.cnString.Hu_PiHu;
                XiaoPihu = true;
            }
        }
        if ((hutype1 & QIANGGANG) > 0) { huname += GameString.cnString.Hu_QiangGang; }
        if ((hutype1 & YINGHU) > 0) { Yinghu = true; }
    }
}

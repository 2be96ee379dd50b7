/*
 * Drives a name tag and a pop-up info panel for each of four seats. Start caches every widget
 * under the children user0..user3 and frm0..frm3 into index-aligned arrays, hides them all, and
 * subscribes to the screen and clear-game events. ShowUserInfo fills and reveals a seat's tag and
 * fills its panel, and HideUser reverses that. Panels open and close from the hover and click
 * handlers. A seat's enabled collider doubles as the record that the seat is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIUserInfo : MonoBehaviour
{
	/// <summary>
	/// Index i of every array belongs to seat i. Start fills all four slots, so no other method may
	/// run before Start.
	/// </summary>
	private UILabel[] userNames = new UILabel[4];
	private UISprite[] backImg = new UISprite[4];
	private Collider[] enableCollider = new Collider[4];

	Transform[] frm = new Transform[4];
	UILabel[] uInfo_Name = new UILabel[4];
	UILabel[] uInfo_Coin = new UILabel[4];
	UILabel[] uInfo_Quan = new UILabel[4];
	UISprite[] uInfo_Head = new UISprite[4];
	UISprite[] uInfo_Viplv = new UISprite[4];
	UILabel[] uInfo_id = new UILabel[4];
	List<UISprite>[] uInfo_Icon = new List<UISprite>[4];
	private static UIUserInfo self = null;

	public static UIUserInfo Self
	{
		get {return self;}
	}

	void Start ()
	{
		UIPad.initScreenEvents += UIPad_initScreenEvents;
		MessageLogic.event_ClearGame += MessageLogic_event_ClearGame;

		// Only the first instance becomes Self. Later instances still run but are not reachable
		// through it.
		if(self == null)
		{
			self = this;
		}

		Transform objtrans;
		for(int i = 0;i<4;i ++)
		{
			objtrans = transform.FindChild("user" + i.ToString());
			userNames[i] = objtrans.FindChild("name").GetComponent<UILabel>() as UILabel;
			backImg[i] = objtrans.FindChild("back").GetComponent<UISprite>() as UISprite;
			enableCollider[i] = objtrans.collider;
			userNames[i].enabled = false;
			backImg[i].enabled = false;
			enableCollider[i].enabled = false;
		}
		byte ui = 0;
		for(ui = 0; ui < 4; ui++)
		{
			frm[ui]        = transform.FindChild("frm"+ ui.ToString());
			uInfo_id[ui]   = frm[ui].FindChild("lbid").GetComponent<UILabel>() as UILabel;
			uInfo_Name[ui] = frm[ui].FindChild("lbName").GetComponent<UILabel>() as UILabel;
			uInfo_Coin[ui] = frm[ui].FindChild("lbCoin").GetComponent<UILabel>() as UILabel;
			uInfo_Quan[ui] = frm[ui].FindChild("lbQuan").GetComponent<UILabel>() as UILabel;
			uInfo_Head[ui] = frm[ui].FindChild("headimg").GetComponent<UISprite>() as UISprite;
			uInfo_Viplv[ui] = frm[ui].FindChild("lvimg").GetComponent<UISprite>() as UISprite;

			uInfo_Icon[ui] = new List<UISprite>();
			for(int j = 0; j < 5; j ++)
			{
				UISprite ss = frm[ui].FindChild("lvico" + j.ToString()).GetComponent<UISprite>() as UISprite;
				uInfo_Icon[ui].Add(ss);
			}
			
			// Each panel starts inactive and opens only on hover or click.
			HideFrm(ui);
		}
	}
	void MessageLogic_event_ClearGame ()
	{
		// OnDestroy also calls this, so both removals can run twice. Removing a handler that is no
		// longer attached does nothing.
		UIPad.initScreenEvents -= UIPad_initScreenEvents;
		MessageLogic.event_ClearGame -= MessageLogic_event_ClearGame;
	}
	void OnDestroy()
	{
		MessageLogic_event_ClearGame();
	}

	void UIPad_initScreenEvents (ScreenType stype)
	{
		switch (stype)
		{
		case ScreenType.Maybe_16x9:
		case ScreenType.Maybe_5x3:
		case ScreenType.Maybe_16x10:
		case ScreenType.Maybe_3x2:
			// The four wider screen types enlarge the whole block by 25%. Types not listed keep
			// their current scale.
			gameObject.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
			break;
		case ScreenType.Maybe_4x3:
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			break;
		default:
			break;
		}
	}

	void HideFrm(byte playerIndex)
	{
		frm[playerIndex].gameObject.SetActive(false);
	}
	void ShowFrm(byte playerIndex)
	{
		frm[playerIndex].gameObject.SetActive(true);
	}

	public void Init()
	{
	}

	public void ShowUserInfo(byte playerIdx)
	{
		long coin = Desk.Players[playerIdx].m_Coin6;

		// The tag shows the short nick and the balance for the current room's coin type, each
		// wrapped in NGUI color tags.
		userNames[playerIdx].text = string.Format("[" + "f0f0f0]{0}[-]   [" + "f8AA00]{1}[-]", Desk.Players[playerIdx].shortNick, Desk.Players[playerIdx].GetCoin(Room.currRoomInfo.coinType));
		userNames[playerIdx].enabled = true;
		backImg[playerIdx].enabled = true;


		// sm_click_user reads this enabled collider to decide which panels it may open.
		enableCollider[playerIdx].enabled = true;
		float dd = 0;
		Bounds aaa = NGUIMath.CalculateRelativeWidgetBounds(userNames[playerIdx].transform.parent, userNames[playerIdx].transform);
		// The background is stretched to the label's measured width plus 20, at a fixed height of
		// 20. A 120-wide label gives a scale of (140, 20, 1).
		dd += aaa.size.x + 20;
		backImg[playerIdx].transform.localScale = new Vector3(dd, 20, 1);

		showUserInfoFrm(playerIdx);
	}
	public void HideUser(byte playerIdx)
	{
		userNames[playerIdx].enabled = false;
		backImg[playerIdx].enabled = false;
		enableCollider[playerIdx].enabled = false;
		HideFrm(playerIdx);
		// sm_click_user uses panel 0's state as its toggle flag, so panel 0 is closed here
		// whichever seat leaves.
		if(frm[0].gameObject.activeSelf)
		{
			HideFrm(0);
		}
	}

	void showUserInfoFrm(byte playerIdx)
	{
		long coin = Desk.Players[playerIdx].m_Coin6;
		uInfo_id[playerIdx].text = string.Format("ID:{0}", Desk.Players[playerIdx].Uid);
		uInfo_Name[playerIdx].text = Desk.Players[playerIdx].shortNick;
		uInfo_Coin[playerIdx].text = Desk.Players[playerIdx].m_Coin0.ToString();
		uInfo_Quan[playerIdx].text = Desk.Players[playerIdx].m_Coin5.ToString();
		uInfo_Head[playerIdx].spriteName = Desk.Players[playerIdx].HeadImgName;

		int lv = GameSDK.GetVipLevelByCoin6(coin);
		// jindu is how many of the five progress icons are lit, and for a non-negative level it
		// runs from 1 to 5. For example, level 7 gives 7 % 5 + 1 = 3, so icons 0–2 get ico0 and
		// icons 3–4 get ico6.
		int jindu = GameSDK.GetVIPLevel(coin) % 5 + 1;
		uInfo_Viplv[playerIdx].spriteName = "lv" + lv.ToString();
		string pi = "ico0";
		for(int i = 0; i < jindu; i++)
		{
			uInfo_Icon[playerIdx][i].spriteName = pi;
		}
		for(int i = jindu; i < 5; i++)
		{
			uInfo_Icon[playerIdx][i].spriteName = "ico6";
		}
	}

	/// <summary>
	/// The hover handlers open or close one seat's panel without checking whether that seat is
	/// occupied.
	/// </summary>
	void sm_mousein_user0()
	{
		ShowFrm(0);
	}
	void sm_mousein_user1()
	{
		ShowFrm(1);
	}
	void sm_mousein_user2()
	{
		ShowFrm(2);
	}
	void sm_mousein_user3()
	{
		ShowFrm(3);
	}
	void sm_mouseout_user0()
	{
		HideFrm(0);
	}
	void sm_mouseout_user1()
	{
		HideFrm(1);
	}
	void sm_mouseout_user2()
	{
		HideFrm(2);
	}
	void sm_mouseout_user3()
	{
		HideFrm(3);
	}
	void sm_click_user()
	{
		// An open panel 0 is taken to mean the panels are showing, and then all four close.
		// Otherwise only seats with an enabled collider open.
		if(frm[0].gameObject.activeSelf)
		{
			for(byte i = 0; i < 4; i++)
			{
				HideFrm(i);
			}
		}
		else
		{
			for(byte i = 0; i < 4; i++)
			{
				if(enableCollider[i].enabled)
				{
					ShowFrm(i);
				}
			}
		}
	}
}

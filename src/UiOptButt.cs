/*
 * Offers the choice of how many pao to place and shows each seat's placed count. GetShowButt fills
 * and reveals the option buttons and starts UIDaojishi, and a click sends the matching count
 * through GameMsg. ShowPaoEff or RecShowPeff then light up to four markers per seat.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiOptButt : MonoBehaviour {
	public Transform[] OptButt;
	public Transform[] PaoEff;
	/// <summary>
	/// Seat i's four markers are the children pao0..pao3 of PaoEff[i], in that order.
	/// </summary>
	List<UISlicedSprite>[] PlayPaoEff = new List<UISlicedSprite>[4];

	/// <summary>
	/// Holds the last count passed to ShowPaoEff for each seat.
	/// </summary>
	public byte[] keepPlayPao = new byte[4];

	private static UiOptButt self = null;

	public static UiOptButt Self
	{
		get {return self;}
	}

	List<byte> XiaPaoNum = new List<byte>();

	void Start ()
	{
		if(self == null)
		{
			self = this;
		}

		for(int i = 0; i < 4; i++)
		{
			PlayPaoEff[i] = new List<UISlicedSprite>();
			for(byte j = 0; j < 4; j ++)
			{
				UISlicedSprite ss = PaoEff[i].FindChild("pao" + j.ToString()).GetComponent<UISlicedSprite>() as UISlicedSprite;
				PlayPaoEff[i].Add(ss);
			}
		}

		Init();
	}


	public void Init()
	{
		HideButt();
		HideEff();
	}
	//初始化
	void HideButt()
	{
		foreach(Transform btr in OptButt)
		{
			btr.gameObject.SetActiveRecursively(false);
		}
	}
	void HideEff()
	{
		for(int playid = 0; playid < 4; playid++)
		{
			for(byte i = 0; i < 4; i++)
			{
				PlayPaoEff[playid][i].enabled = false;
			}
		}
	}

	//玩家可以下炮数量
	public void GetShowButt(List<byte> optpaonum)
	{
		XiaPaoNum = new List<byte>();
		XiaPaoNum = optpaonum;
		UIDaojishi.Self.ShowOper(4, 8f);
		foreach(Transform btr in OptButt)
		{
			btr.gameObject.SetActiveRecursively(true);
		}

		// Needs at least five buttons and five list entries. An entry of 0 is labelled BuXia, and
		// any other n is labelled n followed by Pao.
		for(byte i = 0; i < 5; i++)
		{
			UILabel bb = OptButt[i].FindChild("Label").GetComponent<UILabel>() as UILabel;
			if(XiaPaoNum[i] == 0)
			{ bb.text = GameString.cnString.BuXia; }
			else
			{ bb.text = XiaPaoNum[i].ToString() + GameString.cnString.Pao; }

		}
	}


	public void sm_click_none()
	{
		// Each click handler sends the count at its own position (0 to 4) in the list last passed
		// to GetShowButt.
		GameMsg.Self.SendMsg_4_13( XiaPaoNum[0] );
	}
	void sm_click_one()
	{
		GameMsg.Self.SendMsg_4_13( XiaPaoNum[1] );
	}
	void sm_click_two()
	{
		GameMsg.Self.SendMsg_4_13( XiaPaoNum[2] );
	}
	void sm_click_three()
	{
		GameMsg.Self.SendMsg_4_13( XiaPaoNum[3] );
	}
	void sm_click_four()
	{
		GameMsg.Self.SendMsg_4_13( XiaPaoNum[4] );
	}
	//0点我的跑副
	public void ShowPaoEff(byte playindex, byte paonum)
	{
		keepPlayPao[playindex] = paonum;
		// A choice for seat 0 also closes the buttons and UIDaojishi.
		if(playindex == 0)
		{
			HideButt();
			UIDaojishi.Self.Hide();
		}
		// Lights the first paonum markers, so paonum must be at most 4. Markers lit earlier are
		// not turned off first.
		for(byte i = 0; i < paonum; i++)
		{
			PlayPaoEff[playindex][i].enabled = true;
		}


	}
	public void RecShowPeff(byte[] paoallnum)
	{
		// Applies four per-seat counts at once, each at most 4.
		for(int j = 0; j < 4; j ++)
		{
			for(int i = 0; i < paoallnum[j]; i++)
			{
				PlayPaoEff[j][i].enabled = true;
			}
		}
	}
}

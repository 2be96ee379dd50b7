/*
 * Shows the amounts each seat wins and loses for the gang operations as floating numbers. ShowOper
 * writes the amounts into fenValue and marks each seat as winner (1), loser (2) or untouched (0).
 * playColorAni then colors the winners and losers, shows them for 1.5 seconds and hides them all.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class showUserFen : MonoBehaviour
{
	[SerializeField]
	private GameObject[] fenItem;
	[SerializeField]
	private UILabel[] fenValue;

	private static showUserFen self = null;
	public static showUserFen Self
	{
		get { return self;}
	}
	
	// Use this for initialization
	void Start ()
	{
		if(self == null)
		{
			self = this;
		}
	}

	/// <summary>
	/// 彩分分
	/// </summary>
	/// <param name="oper">操作。</param>
	/// <param name="playerindex">玩家位置.</param>
	/// <param name="paiseat">打牌玩家位置.</param>
	public void ShowOper(PaiOper oper, byte playerindex, byte paiseat)
	{
		// The unit amount; with BaseRate 2 and CaifuPower 5 it is 10.
		int baseCoin = Desk.BaseRate * GameRun.Self.CaifuPower;
		byte[] seatArray = new byte[4];

		switch(oper)
		{
		case PaiOper.OPER_MGANG:
			// Only playerindex and paiseat change, by +3 and -3 units (+30 and -30 at a unit of
			// 10).
			fenValue[playerindex].text = "+" + baseCoin * 3;
			fenValue[paiseat].text = "-" + baseCoin * 3;
			seatArray[playerindex] = 1;
			seatArray[paiseat] = 2;

			StartCoroutine(playColorAni(seatArray));
			break;
		case PaiOper.OPER_BGANG:
			fenValue[0].text = "-" + baseCoin;	
			fenValue[1].text = "-" + baseCoin;	
			fenValue[2].text = "-" + baseCoin;	
			fenValue[3].text = "-" + baseCoin;

			seatArray[0] = 2;	
			seatArray[1] = 2;	
			seatArray[2] = 2;	
			seatArray[3] = 2;

			// All four seats first get -1 unit, then playerindex's entry is overwritten with +3
			// units.
			fenValue[playerindex].text = "+" + baseCoin * 3;
			seatArray[playerindex] = 1;

			StartCoroutine(playColorAni(seatArray));
			break;
		case PaiOper.OPER_AGANG:
			fenValue[0].text = "-" + baseCoin * 2;	
			fenValue[1].text = "-" + baseCoin * 2;	
			fenValue[2].text = "-" + baseCoin * 2;	
			fenValue[3].text = "-" + baseCoin * 2;

			seatArray[0] = 2;	
			seatArray[1] = 2;	
			seatArray[2] = 2;	
			seatArray[3] = 2;

			// Same pattern at double rate: the other seats get -2 units and playerindex gets +6.
			fenValue[playerindex].text = "+" + baseCoin * 6;
			seatArray[playerindex] = 1;

			StartCoroutine(playColorAni(seatArray));
			break;
		// Any other operation shows nothing.
		default:
			break;
		}
	}

	IEnumerator playColorAni(byte[] seat)
	{
		Color32 bcolor_win = new Color32(131, 239, 255, 255);
		Color32 ecolor_win = new Color32(0, 83, 251, 255);
		
		Color32 bcolor_lose = new Color32(255, 219, 0, 255);
		Color32 ecolor_lose = new Color32(255, 128, 0, 255);
		
		//重置
		foreach(GameObject obj in fenItem)
		{
			obj.SetActive(false);	
		}
		
		// Seats marked 0 stay hidden. fenItem and fenValue need an entry for each seat index 0–3.
		for(int i=0; i<seat.Length; i++)
		{
			if(seat[i] == 1)
			{
				fenItem[i].SetActive(true);
				fenValue[i].bColor = bcolor_win;
				fenValue[i].eColor = ecolor_win;
			}
			else if(seat[i] == 2)		
			{
				fenItem[i].SetActive(true);
				fenValue[i].bColor = bcolor_lose;
				fenValue[i].eColor = ecolor_lose;
			}
		}

		yield return new WaitForSeconds(1.5f);
		foreach(GameObject obj in fenItem)
		{
			obj.SetActive(false);	
		}
		
	}
}

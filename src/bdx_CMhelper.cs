/*
 * Shows chips on three pots of a table. Start binds pot0..pot2 under caici[0] and records where
 * caici[1..3] sit, and init clears the chips and restores those positions. showcm turns the growth
 * of a pot's total into a shuffled greedy set of chip kinds, which a coroutine spawns with a
 * staggered fly-in. playcm adds a single chip from mypos, and Suanfen later flies a pot's chips to
 * mypos or zhuangjiapos depending on Zhuangindex. Pot indexes passed in are 1-based: pot p uses
 * caici[p] and slot p-1 of every per-pot array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class bdx_CMhelper : MonoBehaviour
{
	public Transform[] caici;
	public GameObject PrefPai;
	public Transform[] playcmpos;
	public Transform mypos;
	public Transform zhuangjiapos;

	public const int potnum = 3;
	/// <summary>
	/// When a pot holds more chips than this, its oldest chip is removed.
	/// </summary>
	public const int potcmnum = 80;
	public static readonly Color32 col_1 = new Color32(170, 170, 170, 225);
	public static readonly Vector3 size_0 = new Vector3(0.9f, 1.0f, 0.9f);
	public static readonly Vector3 size_1 = new Vector3(0.9f, 1.0f, 0.9f);
	public static readonly Color32 col_2 = new Color32(170, 170, 170, 225);
	public static readonly Vector3 size_2 = new Vector3(0.9f, 1.0f, 0.9f);
	public static readonly Color32 col_3 = new Color32(170, 170, 170, 225);
	public static readonly Vector3 size_3 = new Vector3(0.9f, 1.0f, 0.9f);
	
	private byte Zhuang;
	
	/// <summary>
	/// Per pot, the amount already drawn as chips, so showcm only draws the increase.
	/// </summary>
	private long[] Shanbacoin = new long[potnum];
	
	/// <summary>
	/// Chip values in ascending order. suancm reports the value at position j as chip number j + 1.
	/// </summary>
	int[] Allcm = new int[]{10, 20,50,100,200,500,1000,2000,5000,10000,20000,50000,200000};
	
	private Vector3[] allpotPos = new Vector3[potnum];
	
	private List<bdx_Couma>[] Allpotcm = new List<bdx_Couma>[potnum];
	/// <summary>
	/// Per-pot running counter stamped on each new chip as Cen. potmoveto resets it; init does not.
	/// </summary>
	private int[] cen = new int[potnum];
	
	private static bdx_CMhelper Caici = null;

	public static bdx_CMhelper solf
	{
		get {return Caici;}
	}

	public byte Zhuangindex
	{
		set
		{
			Zhuang = value;
			// Value 0 turns caici[0] 180 degrees about Y, and any other value resets its rotation.
			if(value == 0)
			{
				caici[0].rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
			}
			else
			{
				caici[0].rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			}
		}
	}


//---------------------------------------------------------------------------------------	
//下注
	
	private List<bdx_Pot> ALLpot = new List<bdx_Pot>();				//下注池的牌面
	void Start ()
	{
		if(Caici == null)
		{
			Caici = this;
		}
		
		string potname = "pot";
		for(byte i = 0; i < potnum; i++)
		{
			cen[i] = 0;
			bdx_Pot tmppot = caici[0].FindChild(potname + i.ToString()).GetComponent<bdx_Pot>() as bdx_Pot;
			// Pot numbers are 1-based to match the potindex arguments.
			tmppot.Potbianhao = (byte)(i+1);
			ALLpot.Add(tmppot);
			
			Allpotcm[i] = new List<bdx_Couma>();
			// caici[0] holds the pot faces and caici[1..3] are the chip parents, so caici needs at
			// least four entries.
			allpotPos[i] = caici[i+1].localPosition;
			
			Shanbacoin[i] = 0;
		}		
		caici[0].gameObject.SetActive(false);
	}

	public void showpot()
	{
		caici[0].gameObject.SetActive(true);
	}

//初始化每局数据并清空		
	public void init()
	{
		foreach(List<bdx_Couma> lt in Allpotcm)
		{
			foreach(bdx_Couma ii in lt)
			{
				// Destroys each chip's imt object before the lists are replaced.
				Destroy(ii.imt);
			}
		}
		for(int i = 0; i < potnum; i++)
		{
			Allpotcm[i] = new List<bdx_Couma>();
			caici[i+1].localPosition = allpotPos[i];
			Shanbacoin[i] = 0;
		}
	}
	
	public void Hide()
	{
		caici[0].gameObject.SetActive(false);
	}
//-----------------------------------此处为实现下注-------------------------为每个注池中最多显示80个筹码，最早的筹码会被初一-----------------------------------------	
	public void Hide(List<bdx_Couma> potcm)
	{
		// Removes at most one chip per call, so it is called once before each Add.
		if(potcm.Count > potcmnum)
		{
			bdx_Couma a = potcm[0];
			potcm.RemoveAt(0);
			Destroy(a.imt);
		}
	}

//显示下注动画
	public void showcm(byte potindex, long coin, long playcoin, bool isneedanim)
	{
		if(coin > 9)
		{
			// Only the part not yet drawn is shown. With coin 300, playcoin 100 and 150 already
			// drawn, realcoin is 50. The amount is added to Shanbacoin even when it is too small
			// to draw.
			long realcoin = coin - playcoin - Shanbacoin[potindex - 1];

			if(realcoin > 9)
			{
				Showcmanim(potindex, realcoin, isneedanim);				
			}
			Shanbacoin[potindex - 1] += realcoin;
		}
	}
	private void Showcmanim(byte potindex, long coin, bool isneedanim)
	{
		long gei = coin;
		//获取筹码编号
		List<byte> ChuanjianCm = new List<byte>();
		// Greedy split: each pass takes the largest value that fits and subtracts count times
		// cmval of that chip number, until 9 or less remains.
		while(gei > 9)
		{
			Vector2 aco = suancm(gei);
			byte cm_index = (byte)aco.x;
			int cm_num = (int)aco.y;
			
			for(int i = 0; i < cm_num; i++)
			{		
				ChuanjianCm.Add(cm_index);
			}

			long GeiSub = cm_num * bdx_UIbuttHelper.solf.cmval(cm_index);
			gei -= GeiSub;
		}
		//打乱
		int len2 = ChuanjianCm.Count;
		byte Temp = 0;
		// Swaps each slot with a random slot so chip kinds land mixed rather than largest first.
		for(int i = 0; i < len2; i++)
		{
			int randomIndex = Random.Range(0, len2);
			Temp = ChuanjianCm[i];
			ChuanjianCm[i] = ChuanjianCm[randomIndex];
			ChuanjianCm[randomIndex] = Temp;
		}
		
		StartCoroutine( Playshowanim(potindex, ChuanjianCm, isneedanim) );
	}
	IEnumerator Playshowanim(byte potindex, List<byte> ChuanjianCm, bool isneedanim)
	{
		int leng =  Allpotcm[potindex-1].Count;
		int len = ChuanjianCm.Count;
		// Spreads the chips over about one second; with 4 chips, each waits 0.25 s.
		float time = (float)(1/(double)len);
		for(int i = 0; i < len; i++)
		{
			GameObject objcoma = Instantiate(PrefPai) as GameObject;
			objcoma.transform.parent = caici[potindex];
			// The pot count is read once before the loop. InitAllPos ignores it anyway.
			objcoma.transform.localPosition = InitAllPos(leng);
			objcoma.transform.rotation = Quaternion.Euler(new Vector3(0, range(potindex), 0));
			bdx_Couma cm = objcoma.GetComponent<bdx_Couma>();
			cm.Cmbhao = ChuanjianCm[i];
			cm.Cen = (cen[potindex-1]++);
			Hide(Allpotcm[potindex-1]);					//如果下注池筹码超过最大值从队列中剔除筹码
			Allpotcm[potindex-1].Add(cm);
			if(isneedanim)
			{
				Transform topos = cm.transform;
				// Chips fly in from playcmpos[potindex-1]. Without animation they appear in place,
				// with no wait and no sound.
				cm.MoveTo(playcmpos[potindex-1], topos, 0.3f);
				
				yield return new WaitForSeconds(time);
				SoundHelper.Self.PlaySound("xiazu", SoundType.deskSound);
			}
			
		}
		yield return 2;
		
	}
//下注算法
	private Vector2 suancm(long coin)
	{
		Vector2 result = new Vector2(0, 0);
		int leng = Allcm.Length;
		// Scans from the largest value down. suancm(350) stops at 200 (position 4) and returns (5,
		// 1). Below 10 it returns (0, 0).
		for(int j = leng - 1; j > -1; j--)
		{
			int count = (int)(coin / Allcm[j]);
			if(count > 0)
			{
				result = new Vector2(j + 1, count);
				return result;
			}
		}
		return result;
	}
	
	public void playcm(byte potindex, byte cmbianhao)
	{
		int leng =  Allpotcm[potindex-1].Count;
		
		GameObject objcoma = Instantiate(PrefPai) as GameObject;
		objcoma.transform.parent = caici[potindex];
		objcoma.transform.localPosition = InitAllPos(leng);
		objcoma.transform.rotation = Quaternion.Euler(new Vector3(0, range(potindex), 0));
		bdx_Couma cm = objcoma.GetComponent<bdx_Couma>();
		cm.Cmbhao = cmbianhao;
		cm.Cen = (cen[potindex-1]++);
		cmshuxin(cm);

		Hide(Allpotcm[potindex-1]);
		Allpotcm[potindex-1].Add(cm);
		Transform topos = cm.transform;
		// Unlike showcm, this chip starts from mypos and is always animated.
		cm.MoveTo(mypos, topos, 0.5f);
		SoundHelper.Self.PlaySound("xiazu", SoundType.deskSound);
	}

	private float range(byte index)
	{
		float xznum = 0;
		
		if(index == 1)
		{
			// Pots 1–3 each get a random yaw within ±60 degrees, and any other index gets 0.
			xznum = Random.Range(-60f, 60f);
		}
		else if(index == 2)
		{
			xznum = Random.Range(-60f, 60f);
		}
		else if(index == 3)
		{
			xznum = Random.Range(-60f, 60f);
		}
		
		return xznum;
	}
	
	private void cmshuxin(bdx_Couma cm)
	{
	}
	private Vector3 InitAllPos(int leng)
	{
		// Picks x in [-1.3, 1.3] and z in [-0.5, 0.5] in the pot's local space, with y at 0. The
		// leng argument is unused.
		float zhengshu = Random.Range(-1300f, 1300f)/1000f;
		float xiaoshu = Random.Range(-500f, 500f)/1000f;
		
		float y = 0;
		
		Vector3 tmppos = new Vector3(zhengshu, y, xiaoshu);
		return tmppos;
	}

//筹码移动

	public void Suanfen(byte potindex, byte type)
	{
		Transform frompos = caici[potindex];
		Transform topos = null;
		
		// When Zhuang is 0, type 1 sends chips to mypos and any other type sends them to
		// zhuangjiapos. For any other Zhuang the targets swap.
		if(Zhuang == 0)
		{
			if(type == 1)
			{
				topos = mypos;
			}
			else
			{
				topos = zhuangjiapos;
			}
		}
		else
		{
			if(type == 1)
			{
				topos = zhuangjiapos;
			}
			else
			{
				topos = mypos;
			}
		}
		
		StartCoroutine(potmoveto(Allpotcm[potindex-1], topos, 2f));

	}

	IEnumerator potmoveto(List<bdx_Couma> potcm, Transform Totran, float time)
	{
		int leng = potcm.Count;
		int index = -1;
		float val = 0f;
		float smoothval = 0;
		float bTime = Time.time;

		// Releases chips in proportion to elapsed time. With 40 chips over 2 s, num is 10 after
		// 0.5 s, so chips 0–9 have been sent. The loop stops early if CurrGameState leaves 2.
		// Yielding a number only waits one frame.
		while(val < time && GameRun.Self.CurrGameState == 2)
		{
			val = Time.time - bTime;
			smoothval = val / time;
			int num = 0;
			num = (int)(smoothval * leng);
			for(int i = index + 1; i < num; i++)
			{
				index++;
				if(index < leng)
				{
					
					if(potcm[index] != null)
					{
						Transform formtran = potcm[index].transform;
						potcm[index].MoveTo(formtran, Totran, 0.3f);
						yield return 2;
					}
				}
			}
			yield return 10;
		}
		// Resets the Cen counters of all three pots, not only the one that moved.
		for(byte i = 0; i < potnum; i++)
		{
			cen[i] = 0;
		}
		yield return 2;
	}
}

/*
 * Shows the peng, gang and hu buttons for the operations MJHelper lists, plus the pass button
 * whenever any operation is listed, and sends the chosen operation with its tile. Each button slot
 * keeps its operation and tile until the next CheckOper. Pass tells the server only when the
 * choice concerns another player's discard.
 */
using UnityEngine;

/// <summary>
/// 碰/杠/胡/过按钮 (子物体 peng, gang, hu, guo), 按 MJHelper 的操作显示.
/// </summary>
public class UIOperHelper : MonoBehaviour
{
    // 是别家打出的牌 (过要告诉服务器)
    public bool OnDiscard = false;

    private GameObject[] butts = new GameObject[4];
    // 碰, 杠 (明杠/暗杠/补杠), 胡 各自的操作和牌
    private PaiOper[] buttOper = new PaiOper[3];
    private byte[] buttPai = new byte[3];
    private byte pai = 0;

    private static UIOperHelper self = null;
    public static UIOperHelper Self
    {
        get { return self; }
    }

    void Start()
    {
        if (self == null) { self = this; }
        string[] names = new string[] { "peng", "gang", "hu", "guo" };
        for (int i = 0; i < 4; i++)
        {
            butts[i] = transform.FindChild(names[i]).gameObject;
        }
        Hide();
    }

    public void CheckOper(bool onDiscard)
    {
        OnDiscard = onDiscard;
        Hide();
        for (int i = 0; i < MJHelper.Opers.Count; i++)
        {
            PaiOper oper = MJHelper.Opers[i];
            // Every operation other than peng and hu goes to the gang slot, so if several are
            // listed the last one wins that slot; pai ends as the tile of the last listed
            // operation, which pass then sends.
            int b = 1;
            if (oper == PaiOper.OPER_PENG) { b = 0; }
            if (oper == PaiOper.OPER_HU) { b = 2; }
            buttOper[b] = oper;
            buttPai[b] = MJHelper.OperPais[i];
            pai = buttPai[b];
            butts[b].SetActive(true);
        }
        butts[3].SetActive(MJHelper.Opers.Count > 0);
    }

    public void Hide()
    {
        foreach (GameObject go in butts) { go.SetActive(false); }
    }

    void Click(int b)
    {
        GameMsg.Self.SendMsg_4_21(buttOper[b], buttPai[b]);
        Hide();
    }

    void sm_click_peng() { Click(0); }

    void sm_click_gang() { Click(1); }

    void sm_click_hu() { Click(2); }

    void sm_click_guo()
    {
        if (OnDiscard) { GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, pai); }
        Hide();
    }
}

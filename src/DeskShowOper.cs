/*
 * Shows the dealer marker, the marker of the seat now acting and the count of tiles left. Start
 * takes the first instance as Self, finds the sprites and the label by child name and hides them
 * through Init. ShowSeat and ShowOper each enable the marker whose index matches and disable the
 * other three, and ShowLeftPai writes the count and shows the label.
 */
using UnityEngine;

/// <summary>
/// 桌面提示: 庄家标记 zhuang0..3, 当前操作者 oper0..3, 剩余牌数 lbLeft
/// </summary>
public class DeskShowOper : MonoBehaviour
{
    private UISprite[] zhuangMark = new UISprite[4];
    private UISprite[] operMark = new UISprite[4];
    private UILabel lbLeft;

    private static DeskShowOper self = null;
    public static DeskShowOper Self
    {
        get { return self; }
    }

    void Start()
    {
        // Only the first instance started becomes Self; later instances still set up their own
        // markers.
        if (self == null)
        {
            self = this;
        }
        for (int i = 0; i < 4; i++)
        {
            // These children must exist under this object, as GameScene creates them; FindChild
            // gives null otherwise and the GetComponent call fails.
            zhuangMark[i] = transform.FindChild("zhuang" + i.ToString()).GetComponent<UISprite>();
            operMark[i] = transform.FindChild("oper" + i.ToString()).GetComponent<UISprite>();
        }
        lbLeft = transform.FindChild("lbLeft").GetComponent<UILabel>();
        Init();
    }

    public void Init()
    {
        for (int i = 0; i < 4; i++)
        {
            zhuangMark[i].enabled = false;
            operMark[i].enabled = false;
        }
        lbLeft.enabled = false;
    }

    public void ShowSeat(byte zhuang)
    {
        for (int i = 0; i < 4; i++)
        {
            // A zhuang of 4 or more hides all four dealer markers.
            zhuangMark[i].enabled = (i == zhuang);
        }
    }

    public void ShowLeftPai(int n)
    {
        lbLeft.text = n.ToString();
        lbLeft.enabled = true;
    }

    public void ShowOper(byte seat)
    {
        for (int i = 0; i < 4; i++)
        {
            operMark[i].enabled = (i == seat);
        }
    }
}

/*
 * Shows the wild-card tile values from GameRun and a multiplier label; both stay hidden after
 * Start until shown. SetBeilv only stores the multiplier, and the label changes only when
 * ShowBeilv runs.
 */
using UnityEngine;

/// <summary>
/// 癞子和倍率: 子物体 lbLaizi (癞子牌值), lbBeilv ("x" + 倍率)
/// </summary>
public class UILaizi : MonoBehaviour
{
    private UILabel lbLaizi;
    private UILabel lbBeilv;
    private int beilv = 1;

    private static UILaizi self = null;
    public static UILaizi Self
    {
        get { return self; }
    }

    void Start()
    {
        if (self == null)
        {
            self = this;
        }
        lbLaizi = transform.FindChild("lbLaizi").GetComponent<UILabel>();
        lbBeilv = transform.FindChild("lbBeilv").GetComponent<UILabel>();
        Hide();
    }

    public void ShowLaizi()
    {
        // The values are joined with spaces, so 3 and 17 give "3 17".
        lbLaizi.text = string.Join(" ", GameRun.Self.LaiziArr);
        // An empty list hides the label instead of showing blank text.
        lbLaizi.enabled = GameRun.Self.LaiziArr.Count > 0;
    }

    public void SetBeilv(int n)
    {
        beilv = n;
    }

    public void ShowBeilv()
    {
        lbBeilv.text = "x" + beilv.ToString();
        lbBeilv.enabled = true;
    }

    public void Hide()
    {
        lbLaizi.enabled = false;
        lbBeilv.enabled = false;
    }
}

/*
 * Shows one of four tip texts on this object's label and can hide it after a delay. Start
 * initializes GameString before any tip is read. Each ShowTip stops a pending hide, so an earlier
 * timer cannot hide a newer tip.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 提示文字 (本物体上的 UILabel), 文字见 GameString.Tip1..Tip4
/// </summary>
public class UIFrmTips : MonoBehaviour
{
    private static UIFrmTips self = null;
    public static UIFrmTips Self
    {
        get { return self; }
    }

    private UILabel tipLabel;

    void Start()
    {
        if (self == null)
        {
            self = this;
        }
        GameString.Init();
        tipLabel = GetComponent<UILabel>();
        HideTip();
    }

    /// <summary>
    /// 显示提示 id (1..4), seconds > 0 时到时隐藏; 新提示取消旧的计时
    /// </summary>
    public void ShowTip(int id, float seconds)
    {
        string[] tips = new string[] { GameString.cnString.Tip1, GameString.cnString.Tip2, GameString.cnString.Tip3, GameString.cnString.Tip4 };
        StopAllCoroutines();
        // id is 1-based, so 0 or any value above 4 throws from the array index.
        tipLabel.text = tips[id - 1];
        tipLabel.enabled = true;
        if (seconds > 0)
        {
            StartCoroutine(hideLater(seconds));
        }
    }

    IEnumerator hideLater(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        HideTip();
    }

    public void HideTip()
    {
        tipLabel.enabled = false;
    }
}

/*
 * Counts down a whole-second number started by ShowOper. When it reaches zero, it hides itself and
 * fires the timeout action for the stored type. Update recomputes the remaining time from the end
 * time each frame instead of subtracting per frame, so the frame rate does not skew the count.
 */
using UnityEngine;

/// <summary>
/// 倒计时: 子物体 lbTime 显示剩余整秒, 到 0 时隐藏, type 2 自动出牌, type 4 不下炮
/// </summary>
public class UIDaojishi : MonoBehaviour
{
    public int Type;
    public int LeftSeconds;
    public bool Running;

    private float endTime;
    private UILabel lbTime;

    private static UIDaojishi self = null;
    public static UIDaojishi Self
    {
        get { return self; }
    }

    void Start()
    {
        if (self == null)
        {
            self = this;
        }
        lbTime = transform.FindChild("lbTime").GetComponent<UILabel>();
        Hide();
    }

    public void ShowOper(int type, float seconds)
    {
        Type = type;
        endTime = Time.time + seconds;
        // Rounding up shows 3 for 2.4 seconds, and the display reaches 0 only once the time has
        // really run out.
        LeftSeconds = (int)System.Math.Ceiling(seconds);
        lbTime.text = LeftSeconds.ToString();
        lbTime.enabled = true;
        Running = true;
    }

    void Update()
    {
        if (!Running)
        {
            return;
        }
        LeftSeconds = (int)System.Math.Ceiling(endTime - Time.time);
        lbTime.text = LeftSeconds.ToString();
        if (LeftSeconds > 0)
        {
            return;
        }
        // 先隐藏, 再执行到时的动作
        Hide();
        if (Type == 2)
        {
            GameRun.Self.DaojishiOver();
        }
        else if (Type == 4)
        {
            UiOptButt.Self.sm_click_none();
        }
    }

    public void Hide()
    {
        Running = false;
        lbTime.enabled = false;
    }
}

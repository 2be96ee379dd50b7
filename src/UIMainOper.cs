/*
 * Shows the ready button or the continue button, never both, and sends the matching game message
 * when one is clicked. Each click hides both buttons before sending. The score click only raises
 * MessageLogic's score event.
 */
using UnityEngine;

/// <summary>
/// 主操作面板: 准备按钮 (ready), 继续按钮 (continue), 一直显示的战绩按钮
/// </summary>
public class UIMainOper : MonoBehaviour
{
    private static UIMainOper self = null;
    public static UIMainOper Self
    {
        get { return self; }
    }

    private GameObject readyButt;
    private GameObject continueButt;

    void Start()
    {
        if (self == null)
        {
            self = this;
        }
        readyButt = transform.FindChild("ready").gameObject;
        continueButt = transform.FindChild("continue").gameObject;
        Hide();
    }

    /// <summary>
    /// 1 准备, 2 继续
    /// </summary>
    public void ShowGameOper(int type)
    {
        // Any type other than 1 or 2 hides both buttons.
        readyButt.SetActive(type == 1);
        continueButt.SetActive(type == 2);
    }

    public void Hide()
    {
        readyButt.SetActive(false);
        continueButt.SetActive(false);
    }

    void sm_click_ready()
    {
        Hide();
        GameMsg.Self.SendMsg_4_1(true);
    }

    void sm_click_continue()
    {
        Hide();
        GameMsg.Self.SendMsg_4_100();
    }

    void sm_click_score()
    {
        MessageLogic.OnScore(true);
    }
}

using UnityEngine;

/// <summary>
/// 加倍动画: 自身的 UILabel 显示 "x" + 倍率, 播放自身的 Animation
/// </summary>
public class JiabeiAni : MonoBehaviour
{
    private static JiabeiAni self = null;
    public static JiabeiAni Self
    {
        get { return self; }
    }

    void Start()
    {
        if (self == null)
        {
            self = this;
        }
    }

    public void SetBeilv(int n)
    {
        GetComponent<UILabel>().text = "x" + n.ToString();
        animation.Play();
    }
}

using UnityEngine;

/// <summary>
/// 胡牌镜头: 播放自身 Animation 的 "hu" + 座位 片段
/// </summary>
public class CameraAni : MonoBehaviour
{
    private static CameraAni self = null;
    public static CameraAni Self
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

    public void PlayHuAnim(byte seat)
    {
        animation.Play("hu" + seat.ToString());
    }
}

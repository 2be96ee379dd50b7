// Small replacement for the UI kit: not the kit. Widgets keep their values; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour { }

public class UILabel : UIWidget
{
    public string text = "";
    public Color32 bColor = new Color32(255, 255, 255, 255);
    public Color32 eColor = new Color32(255, 255, 255, 255);
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UISlicedSprite : UISprite { }

public class UIPanel : MonoBehaviour { }

// 正向播放为显示, 反向为隐藏; 只记下状态, 不停用对象
public class UITweener : MonoBehaviour
{
    public bool shown;
    public void Play(bool forward) { shown = forward; }
}

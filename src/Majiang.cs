/*
 * A single tile: fields read and set by the tile arrays and UI scripts, plus the UI messages it
 * turns into events. Visible maps onto the GameObject's active flag, and ISelected moves the tile
 * up or down by Lift. OnClick and OnHover raise static events shared by every tile, passing the
 * tile itself, so one subscriber serves all tiles.
 */
using UnityEngine;

/// <summary>
/// 一张牌. 界面的 OnClick / OnHover 消息转成静态事件.
/// </summary>
public class Majiang : MonoBehaviour
{
    public delegate void PaiEvent(Majiang mj);
    public static event PaiEvent paiClick;
    public static event PaiEvent paiMouseIn;
    public static event PaiEvent paiMouseOut;

    // 选中时抬起的高度
    private const float Lift = 0.5f;

    public byte PaiVal = 0;         // 0 = 没有值
    public bool EventsEnable = true;
    public bool To3D = false;       // 立着
    public bool TurnRound = false;  // 扣着 (牌面朝下)
    public bool Daopai = false;     // 倒下亮牌
    public bool Laizi = false;
    public bool Bianse = false;     // 悬停同值变色
    public Mesh BackMesh;

    private bool selected = false;
    private int backColorIndex = 0;

    public bool Visible
    {
        get { return gameObject.activeSelf; }
        set
        {
            // 藏起来的牌不再选中
            if (!value) { ISelected = false; }
            // Deselecting first drops a lifted tile back before it is deactivated.
            gameObject.SetActive(value);
        }
    }

    public bool ISelected
    {
        get { return selected; }
        set
        {
            // The tile moves only when the state changes, so setting true twice lifts it once.
            // Example: y 0 goes to 0.5, and back to 0 when cleared.
            if (value != selected)
            {
                transform.localPosition = transform.localPosition + new Vector3(0, value ? Lift : -Lift, 0);
            }
            selected = value;
        }
    }

    public int BackColorIndex
    {
        get { return backColorIndex; }
        set
        {
            backColorIndex = value;
            // The back mesh is looked up from bdx_ChangeCol for the new index.
            BackMesh = bdx_ChangeCol.GetMesh(value);
        }
    }

    void OnClick()
    {
        if (paiClick != null) { paiClick(this); }
    }

    void OnHover(bool isOver)
    {
        PaiEvent e = isOver ? paiMouseIn : paiMouseOut;
        if (e != null) { e(this); }
    }
}

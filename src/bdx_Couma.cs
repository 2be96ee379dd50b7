/*
 * Moves one chip. Setting Cen sets its local height in a stack, and MoveTo slides it between two
 * world positions over time. A new MoveTo stops the running slide first.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 一个筹码 (筹码预制体上): 编号, 层数, 移动
/// </summary>
public class bdx_Couma : MonoBehaviour
{
    public const float ChipHeight = 0.02f; //一个筹码的厚度

    public byte Cmbhao;
    private int cen;

    public GameObject imt
    {
        get { return gameObject; }
    }

    // 层数: 在堆里的高度
    public int Cen
    {
        get { return cen; }
        set
        {
            cen = value;
            Vector3 pos = transform.localPosition;
            // Only the local y changes: Cen 5 gives 5 * 0.02 = 0.1.
            transform.localPosition = new Vector3(pos.x, cen * ChipHeight, pos.z);
        }
    }

    // 记下调用时两处的世界坐标, 在 seconds 秒内从 from 滑到 to
    public void MoveTo(Transform from, Transform to, float seconds)
    {
        StopAllCoroutines();
        StartCoroutine(move(from.position, to.position, seconds));
    }

    IEnumerator move(Vector3 from, Vector3 to, float seconds)
    {
        float begin = Time.time;
        transform.position = from;
        while (Time.time - begin < seconds)
        {
            transform.position = Vector3.Lerp(from, to, (Time.time - begin) / seconds);
            yield return null;
        }
        // Setting the end position after the loop keeps the chip from stopping short; with seconds
        // 0 the loop never runs and the chip jumps straight there.
        transform.position = to;
    }
}

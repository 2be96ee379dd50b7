using UnityEngine;

/// <summary>
/// 下注池, 编号从 1 开始
/// </summary>
public class bdx_Pot : MonoBehaviour
{
    public byte Potbianhao;
}

/*
 * Maps a 1-based chip number to its face value.
 */
using UnityEngine;

/// <summary>
/// 筹码面值, 筹码编号从 1 开始, 面值同 bdx_CMhelper.Allcm
/// </summary>
public class bdx_UIbuttHelper : MonoBehaviour
{
    private int[] Allcm = new int[] { 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000, 200000 };

    private static bdx_UIbuttHelper self = null;
    public static bdx_UIbuttHelper solf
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

    public long cmval(byte chipNumber)
    {
        // Chip 1 gives 10 and chip 13 gives 200000; 0 or any value above 13 throws.
        return Allcm[chipNumber - 1];
    }
}

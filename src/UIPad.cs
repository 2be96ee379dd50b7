/*
 * Picks the ScreenType whose ratio is nearest to the current width over height and passes it to
 * every listener.
 */
using System;
using UnityEngine;

/// <summary>
/// 屏幕比例: 找最接近的 ScreenType 通知界面
/// </summary>
public static class UIPad
{
    public static event Action<ScreenType> initScreenEvents;

    //与 ScreenType 同序
    private static float[] ratios = new float[] { 4f / 3f, 3f / 2f, 16f / 10f, 5f / 3f, 16f / 9f };

    public static void ReSize()
    {
        float ratio = Screen.width / (float)Screen.height;
        int best = 0;
        for (int i = 1; i < ratios.Length; i++)
        {
            // Strict less-than keeps the earlier entry on a tie; 1920x1080 gives 1.778, nearest to
            // 16:9.
            if (Mathf.Abs(ratios[i] - ratio) < Mathf.Abs(ratios[best] - ratio))
            {
                best = i;
            }
        }
        if (initScreenEvents != null)
        {
            initScreenEvents((ScreenType)best);
        }
    }
}

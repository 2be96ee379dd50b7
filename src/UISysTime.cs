/*
 * Shows the local time as hours and minutes on this object's UILabel, refreshed every sixty
 * seconds from Start.
 */
using UnityEngine;
using System;
/// <summary>
/// 显示系统当前时间
/// </summary>
public class UISysTime : MonoBehaviour
{
    private UILabel lbTime;
    void Start()
    {
        lbTime = transform.GetComponent<UILabel>();
        InvokeRepeating("updateTime", 0, 60);
    }

    void updateTime()
    {
        lbTime.text = DateTime.Now.ToString("HH:mm");
    }
}

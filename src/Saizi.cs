/*
 * Shows two dice sprites for a set time and then hides them. A new Play stops the running
 * coroutine first, so an earlier timer cannot hide the dice the new call has just shown.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 骰子: 子物体 dice0, dice1 (UISprite, 图名 "saizi" + 点数), 显示一段时间后隐藏
/// </summary>
public class Saizi : MonoBehaviour
{
    private UISprite[] dice = new UISprite[2];

    private static Saizi self = null;
    public static Saizi Self
    {
        get { return self; }
    }

    void Start()
    {
        if (self == null)
        {
            self = this;
        }
        for (int i = 0; i < 2; i++)
        {
            dice[i] = transform.FindChild("dice" + i.ToString()).GetComponent<UISprite>();
            dice[i].enabled = false;
        }
    }

    public void Play(byte d1, byte d2, float seconds)
    {
        StopAllCoroutines();
        // The point byte is appended as decimal text, so 3 gives the sprite "saizi3".
        dice[0].spriteName = "saizi" + d1.ToString();
        dice[1].spriteName = "saizi" + d2.ToString();
        StartCoroutine(show(seconds));
    }

    IEnumerator show(float seconds)
    {
        dice[0].enabled = true;
        dice[1].enabled = true;
        yield return new WaitForSeconds(seconds);
        dice[0].enabled = false;
        dice[1].enabled = false;
    }
}

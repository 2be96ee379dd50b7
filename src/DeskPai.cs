using UnityEngine;

/// <summary>
/// 牌墙: 四面各34张 (牌名 wall面_序号), 按抓牌方向首尾相连: 第 w 张是 pais[w / 34][w % 34].
/// </summary>
public class DeskPai : PaiArr
{
    // 开始抓牌的位置
    private int start = 0;

    void Start()
    {
        MakePai("wall", 34);
    }

    Majiang Wall(int w)
    {
        w = w % 136;
        return pais[w / 34][w % 34];
    }

    // 从牌头 (step 1) 或牌尾 (step -1) 数第一张还在的牌 (墙空了不死循环)
    int Next(int step)
    {
        int w = (step > 0) ? start : start + 135;
        for (int i = 0; (i < 135) && !Wall(w).Visible; i++) { w += step; }
        return w;
    }

    // 从庄家那面数骰子点数到一面, 再跳过点数那么多墩 (每墩2张)
    public void SetSaiziArr(byte zhuang, byte[] dice)
    {
        int sum = dice[0] + dice[1];
        start = ((zhuang + sum + 3) % 4) * 34 + sum * 2;
    }

    public void Show()
    {
        for (int i = 0; i < 4; i++)
        {
            foreach (Majiang mj in pais[i])
            {
                mj.Visible = true;
                mj.TurnRound = true;
            }
        }
    }

    public void Fapai(int n, bool fromFront)
    {
        for (int i = 0; i < n; i++)
        {
            Wall(Next(fromFront ? 1 : -1)).Visible = false;
        }
    }

    // 牌头往后第 offset 张 (庄家跳牌)
    public void Fapai(int offset)
    {
        Wall(Next(1) + offset).Visible = false;
    }

    // 剩 leftNum 张, 拿走的里 guoNum 张是从牌尾拿的
    public void ReConncet(byte zhuang, byte[] dice, int leftNum, int guoNum, byte pizi)
    {
        SetSaiziArr(zhuang, dice);
        Show();
        Fapai(136 - leftNum - guoNum, true);
        Fapai(guoNum, false);
    }
}

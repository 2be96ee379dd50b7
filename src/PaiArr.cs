/*
 * Shared base for the tile areas. Each area keeps four seat lists of Majiang objects, made by
 * MakePai and then valued, shown or hidden in place, where a hidden slot counts as an empty place.
 * The static CurrDachupai is shared by all areas. Highlighting goes through GameRun.Self.bianse,
 * so every tint change also keeps that shared list in step.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 牌区的基类: 每家一串牌 pais[seat], 各牌区在自己的 Start 里用 MakePai 造牌.
/// </summary>
public class PaiArr : MonoBehaviour
{
    // 还能被碰杠胡的那张打出的牌, 摸牌或被碰杠后为 null
    public static Majiang CurrDachupai = null;

    protected List<Majiang>[] pais = new List<Majiang>[4];

    // 每家 count 张, 名为 prefix + 座位 + "_" + 序号, 先隐藏
    protected void MakePai(string prefix, int count)
    {
        for (int i = 0; i < 4; i++)
        {
            // MakePai must run before Init, FindPaiChangecol or GetPlayerPai, since until then
            // each seat list is null.
            pais[i] = new List<Majiang>();
            for (int j = 0; j < count; j++)
            {
                GameObject go = new GameObject(prefix + i + "_" + j);
                go.transform.parent = transform;
                pais[i].Add(go.AddComponent<Majiang>());
                go.SetActive(false);
            }
        }
    }

    // 这张还能被碰杠胡, 放上标记
    protected void Open(Majiang mj, byte seat)
    {
        CurrDachupai = mj;
        EffectHelper.Self.ShowCurrDachu(mj.transform);
        UISuanfen.Self.CurrOptPlay = seat;
    }

    protected void setLaiziFlgToPai(Majiang mj)
    {
        mj.Laizi = GameRun.Self.LaiziArr.Contains(mj.PaiVal);
    }

    protected void SetPai(Majiang mj, byte val, bool show)
    {
        mj.PaiVal = val;
        mj.Visible = show;
        setLaiziFlgToPai(mj);
    }

    public void Init()
    {
        // Init also drops the claimable discard and clears each tint through Tint, so the shared
        // highlight list empties too.
        CurrDachupai = null;
        for (int i = 0; i < 4; i++)
        {
            foreach (Majiang mj in pais[i])
            {
                SetPai(mj, 0, false);
                mj.To3D = false;
                mj.Daopai = false;
                mj.EventsEnable = true;
                Tint(mj, false);
            }
        }
    }

    /// <summary>
    /// 本区显示的该值的牌变色, 本区以前变色的恢复. GameRun 一次悬停把四个区各调一次,
    /// 合起来就是: 只有这次的牌变色.
    /// </summary>
    public void FindPaiChangecol(byte val)
    {
        for (int i = 0; i < 4; i++)
        {
            foreach (Majiang mj in pais[i])
            {
                Tint(mj, (val > 0) && mj.Visible && (mj.PaiVal == val));
            }
        }
    }

    void Tint(Majiang mj, bool on)
    {
        // Removing first and adding only when on keeps a tile in the shared list at most once,
        // however often Tint is called.
        GameRun.Self.bianse.Remove(mj);
        mj.Bianse = on;
        if (on) { GameRun.Self.bianse.Add(mj); }
    }

    // 每个位置的值, 没显示的为 0
    public List<byte> GetPlayerPai(int idx)
    {
        List<byte> vals = new List<byte>();
        foreach (Majiang mj in pais[idx])
        {
            // Hidden slots give 0 in place, so index i of the result always matches slot i of the
            // seat list.
            vals.Add(mj.Visible ? mj.PaiVal : (byte)0);
        }
        return vals;
    }

    // 这家最外面一张显示的牌
    public Majiang GetFarPai(int idx)
    {
        // Searching from the end finds the last visible slot even when earlier slots are hidden; a
        // seat with no visible tile gives null.
        for (int i = pais[idx].Count - 1; i >= 0; i--)
        {
            if (pais[idx][i].Visible) { return pais[idx][i]; }
        }
        return null;
    }

    // 这家第一个空位
    protected Majiang Free(int seat)
    {
        foreach (Majiang mj in pais[seat])
        {
            if (!mj.Visible) { return mj; }
        }
        return null;
    }
}

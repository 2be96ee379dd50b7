/*
 * Spawns and places visual effects from the prfEffect prefab array, picked by EffectNameIndex
 * values. Operation effects appear at a player's KeyPoint and destroy themselves after a delay.
 * The current-tile marker is different: Start creates one instance of it, and later calls only
 * move, show or hide that instance, so Start must run before ShowCurrDachu or HideCurrDachu.
 */
using UnityEngine;

public class EffectHelper : MonoBehaviour {
    //effect
    public GameObject[] prfEffect;

    /// <summary>
    /// ShowOperEffect uses its byte player index directly as the index into this array.
    /// </summary>
    public Transform[] KeyPoint;//0服务员 1客人 2客人2 3花牌 4当前出牌

    #region 单例模式
    private static EffectHelper self = null;
    public static EffectHelper Self
    {
        get { return self; }
    }

    void Start()
    {
        if (self == null)
        {
            self = this;
        }
        //effect
        int index = (int)EffectNameIndex.CurrPai;
        // Swaps the prefab reference in this slot for a live scene instance, so ShowCurrDachu and
        // HideCurrDachu later act on that one marker instead of the prefab.
        prfEffect[index] = Object.Instantiate(prfEffect[index]) as GameObject;
        prfEffect[index].SetActive(false);
    }
    #endregion
    public void ShowOperEffect(byte playerIndex, PaiOper oper)
    {
        // Stays -1 for every operation the switch does not map, so the check below spawns nothing
        // for them.
        int index = -1;
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
                index = (int)EffectNameIndex.Chi;
                break;
            case PaiOper.OPER_PENG:
                index = (int)EffectNameIndex.Peng;
                break;
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_AGANG:
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
                index = (int)EffectNameIndex.Gang;
                break;
            case PaiOper.OPER_BUHUA:
                break;
            case PaiOper.OPER_TING:
                break;
            case PaiOper.OPER_JIABEI:
                break;
            case PaiOper.OPER_HU:
                index = (int)EffectNameIndex.Hu;
                break;
            case PaiOper.OPER_ZHAHU:
                break;
            case PaiOper.OPER_HAIDILAO:
                break;
            case PaiOper.OPER_NULL:
                break;
        }
        if (index > 0)
        {
            // Each call makes a new copy at the player's key point, with that point's rotation,
            // and destroys it after 1.5 seconds.
            GameObject eff = Instantiate(prfEffect[index], KeyPoint[playerIndex].position, KeyPoint[playerIndex].rotation) as GameObject;
            Destroy(eff, 1.5f);
        }
    }

    /// <summary>
    /// 显示当前要打的牌在显示上位置
    /// </summary>
    public void ShowCurrDachu(Transform trans)
    {
        int index = (int)EffectNameIndex.CurrPai;
        prfEffect[index].SetActive(true);
        // Assigning parent keeps the world position, so the local position, scale and rotation are
        // reset next to put the marker exactly on the given tile.
        prfEffect[index].transform.parent = trans;
        prfEffect[index].transform.localPosition = Vector3.zero;
        prfEffect[index].transform.localScale = new Vector3(1, 1, 1);
        prfEffect[index].transform.localRotation = Quaternion.identity;
    }

    public void HideCurrDachu()
    {
        int index = (int)EffectNameIndex.CurrPai;
        prfEffect[index].SetActive(false);
    }

    /// <summary>
    /// show effect by index
    /// </summary>
    public void ShowEffect(EffectNameIndex eff, Transform trans, float time)
    {
        int index = (int)eff;
        // A time of zero or less spawns nothing; otherwise the copy appears at the transform's
        // position with no rotation and is destroyed after time seconds.
        if (time > 0)
        {
            GameObject effGo = Instantiate(prfEffect[index], trans.position, Quaternion.identity) as GameObject;
            Destroy(effGo, time);
        }
    }
}

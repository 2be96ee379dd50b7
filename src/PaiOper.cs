/// <summary>
/// 牌的操作
/// </summary>
public enum PaiOper
{
    /// <summary>
    /// SoundHelper.OperPaiSound drops the five-character "OPER_" prefix and lowercases the rest, so
    /// OPER_PENG plays "w&lt;voice&gt;_peng".
    /// </summary>
    OPER_NULL = 0,
    OPER_CHUPAI = 1,
    OPER_CHI_L = 2,
    OPER_CHI_M = 3,
    OPER_CHI_R = 4,
    OPER_PENG = 5,
    OPER_MGANG = 6,
    OPER_BGANG = 7,
    OPER_AGANG = 8,
    OPER_PIZI = 9,
    OPER_LAIZIG = 10,
    OPER_BUHUA = 11,
    OPER_TING = 12,
    OPER_JIABEI = 13,
    OPER_HU = 14,
    OPER_ZHAHU = 15,
    OPER_HAIDILAO = 16,
    OPER_ZIMO = 17,
    OPER_GUO = 18,
}

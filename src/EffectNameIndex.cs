/// <summary>
/// Effect kinds; GameScene makes one prefab named eff plus each member name, in this order.
/// </summary>
public enum EffectNameIndex
{
    CurrPai = 0,
    Chi,
    Peng,
    Gang,
    Hu,
    Huang,
}

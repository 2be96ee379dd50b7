/// <summary>
/// 屏幕宽高比 (顺序与 UIPad 的比例表一致)
/// </summary>
public enum ScreenType
{
    Maybe_4x3,
    Maybe_3x2,
    Maybe_16x10,
    Maybe_5x3,
    Maybe_16x9,
}

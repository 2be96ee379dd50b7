/// <summary>
/// One AudioSource per member; SoundHelper indexes its channels in this order.
/// </summary>
public enum SoundType
{
    backSound,
    majiangSound,
    deskSound,
    uiSound,
    effectSound,
}

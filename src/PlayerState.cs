/// <summary>
/// Values stored in Player.State, a byte read from desk message 3_3.
/// </summary>
public enum PlayerState
{
    WAIT = 0,
    READY = 1,
}

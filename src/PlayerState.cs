public enum PlayerState
{
    None,
    Flying,
    Died,
}

public enum GameStates
{
    None,
    Playing,
    Destroyed,
}

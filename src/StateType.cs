/// <summary>
/// The states a game mode passes through in a round.
/// </summary>
public enum StateType
{
    Menu,
    Loading,
    Startup,
    Active,
    Paused,
    Completed
}

/// <summary>
/// Enumerations for pickup kinds, the two ways the player can die, and the game's overall states.
/// </summary>
public enum CollectableType
{
    PresentRed,
    PresentGreen,
    AttractorPowerUp,
    Coal,
    EnergyPowerUp
}

public enum DeathReason
{
    Crashed,
    PresentsDepleted
}

public enum GameState
{
    Loading,
    Menu,
    Playing,
    Paused,
    GameOver
}

/// <summary>
/// Star rating the main menu shows next to the player's icon.
/// </summary>
public enum LevelState
{
    OneStar,
    TwoStar,
    ThreeStar,
}

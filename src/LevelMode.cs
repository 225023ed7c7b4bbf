/// <summary>
/// The mode a level runs in; a player swallowed in BattleRoyale does not revive.
/// </summary>
public enum LevelMode
{
    Normal,
    Solo,
    BattleRoyale,
}

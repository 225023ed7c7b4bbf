/// <summary>
/// Experience needed to pass from this level to the next.
/// </summary>
public class PlayerLevelData
{
    public int Experience;
}

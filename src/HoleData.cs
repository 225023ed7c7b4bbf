/// <summary>
/// Hole table row per level; PlayerController reads its scale and speed whenever the level changes.
/// </summary>
public class HoleData
{
    public float HoleScale;
    public float MoveSpeed;
    //升到下一级所需的经验
    public int Experience;
}

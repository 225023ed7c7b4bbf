public class HoleData
{
    public float HoleScale;
    public float MoveSpeed;
}

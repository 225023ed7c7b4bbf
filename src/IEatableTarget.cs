/// <summary>
/// An item a hole can claim, so other holes skip it.
/// </summary>
public interface IEatableTarget
{
    void LockTarget(bool flag);
}

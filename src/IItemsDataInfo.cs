/// <summary>
/// What a hole asks of an item it touches, found through ItemsDataInfoGetter by the item's collider.
/// </summary>
public interface IItemsDataInfo
{
    int GetItemLevel();
    int GetRewardExp();
    bool StartFallDown(int layer);
    void StopFallDown(int layer);
}

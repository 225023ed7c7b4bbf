using UnityEngine;

/// <summary>
/// A pedestrian that HumanRevive spawns on the road, heading for theNextRoadPointIndex.
/// </summary>
public class RevivableItemInfo : ItemInfo, IAnimatedItem
{
    public int theNextRoadPointIndex;

    public Animator CurrentAnimator
    {
        get { return GetComponentInChildren<Animator>(); }
    }
}

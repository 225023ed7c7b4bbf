using UnityEngine;

/// <summary>
/// A pedestrian that HumanRevive spawns on the road: it walks at walkSpeed to road point
/// theNextRoadPointIndex, then on to the next, wrapping to 0, until it starts falling.
/// </summary>
public class RevivableItemInfo : ItemInfo, IAnimatedItem
{
    public int theNextRoadPointIndex;
    public float walkSpeed;

    private Transform[] roadPoints;

    public Animator CurrentAnimator
    {
        get { return GetComponentInChildren<Animator>(); }
    }

    void Update()
    {
        // StartFallDown releases the body, and a falling pedestrian walks no more.
        if (!selfRig.isKinematic)
            return;

        if (roadPoints == null)
            roadPoints = (FindObjectOfType(typeof(HumanRoadPositions)) as HumanRoadPositions).humanRoadPointsPositions;

        Vector3 point = roadPoints[theNextRoadPointIndex].position;
        transform.position = Vector3.MoveTowards(transform.position, point, walkSpeed * Time.deltaTime);
        if (transform.position == point)
            theNextRoadPointIndex = (theNextRoadPointIndex + 1) % roadPoints.Length;
    }
}

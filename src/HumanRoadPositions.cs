/*
 * Holds the road point Transforms that HumanRevive spawns humans at; an editor context-menu action
 * fills the array.
 */
using UnityEngine;

public class HumanRoadPositions : MonoBehaviour {
    public Transform[] humanRoadPointsPositions;

    [ContextMenu("GetPositions")]
    private void GetPositions()
    {
        // Fills the array from direct children in hierarchy order.
        humanRoadPointsPositions = new Transform[transform.childCount];
        int i = 0;
        foreach(Transform trans in transform)
        {
            humanRoadPointsPositions[i] = trans;
            i++;
        }
    }
} 

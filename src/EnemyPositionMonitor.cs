/*
 * Holds a centre transform and a list of tracked targets that other code adds and removes. A
 * static instance is set on Awake and cleared on disable; otherwise Instance searches the scene,
 * and it logs and returns null when nothing is found.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the holes to be shown around the player's hole, which is the centre.
/// </summary>
public class EnemyPositionMonitor : MonoBehaviour
{
    public Transform centerTarget;
    public List<IPositionMonitorTarget> targets = new List<IPositionMonitorTarget>();

    private static EnemyPositionMonitor instance;

    public static EnemyPositionMonitor Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(EnemyPositionMonitor)) as EnemyPositionMonitor;
                if (!instance)
                    Debug.Log("Can not find EnemyPositionMonitor instance");
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void OnDisable()
    {
        instance = null;
    }

    public void AddTarget(IPositionMonitorTarget target)
    {
        targets.Add(target);
    }

    public void RemoveTarget(IPositionMonitorTarget target)
    {
        // Removes only the first matching entry.
        targets.Remove(target);
    }
}

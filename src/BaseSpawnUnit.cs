using Gravity.ColorRoad;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A spawner that places items through an ElementSpawnManager and a pool, and can free them again.
/// </summary>
public abstract class BaseSpawnUnit : MonoBehaviour
{
    /// <summary>
    /// 释放物品的方法
    /// </summary>
    public abstract void FreeItem();

    //Spawn unit needs to access Item manager to retrieve information
    public abstract bool TrySpawnItem(GameObject prefab, ObjectPool pool, ElementSpawnManager manager);

    public abstract void GetPositions();
}

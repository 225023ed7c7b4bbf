/*
 * Scene singleton mapping colliders to item data; ItemInfo.OnStart fills it, keyed by each item's
 * child collider.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemsDataInfoGetter : MonoBehaviour {
    public Dictionary<Collider, IItemsDataInfo> itemsDataInfoDictionary;

    private static ItemsDataInfoGetter instance;

    public static ItemsDataInfoGetter Instance {
        get {
            if (!instance) {
                instance = FindObjectOfType(typeof(ItemsDataInfoGetter)) as ItemsDataInfoGetter;
                if (!instance)
                    Debug.Log("Can not find ItemsDataInfoGetter instance");
            }
            return instance;
        }
    }

    void Awake() {
        instance = this;
        // Entries can be written only after Awake has created the dictionary.
        itemsDataInfoDictionary = new Dictionary<Collider, IItemsDataInfo>();
    }

    /// <summary>
    /// Clearing the static makes the next Instance access search the scene again.
    /// </summary>
    void OnDisable() {
        instance = null;
    }
}

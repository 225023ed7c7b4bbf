/*
 * Holds the per-item state for objects that holes can eat: level, reward, unlock and fall state,
 * and identity. OnStart resets the item and registers it with LevelItemManager and the collider
 * lookup. It runs from Start, and LevelItemManager calls it again when it revives a battle royale
 * item. StartFallDown hands the body to physics, and Kill unregisters the item, then destroys or
 * deactivates it. Equality for hash sets is by the instance ID taken in OnStart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemInfo : MonoBehaviour, IItemsDataInfo, IEqualityComparer, IEqualityComparer<ItemInfo>, System.IEquatable<ItemInfo>, IEatableTarget {
    public int eatLevel = 0;
    public int score = 0;
    public bool isRevivable = false;
    public string itemId;
    public Material lockedMaterial;
    public int robotRequireSize;

    [Header("Optimization")]
    public int lowPolyLevel;
    public Material lowpassMaterial;

    [Header("BattleRoyale")]
    public bool reviveInRoyaleMode = false;

    internal bool isDead = false;
    internal bool unlocked = false;
    internal bool holeLocked = false;

    protected float fallDownTimer = 0.0f;
    protected bool isFalling = false;
    protected Rigidbody selfRig;

    private bool posFrozen = false;
    /// <summary>
    /// Set to GetInstanceID in OnStart; until then it is 0, so all such items compare equal.
    /// </summary>
    private int guid;
    private Vector3 startPosition;
    private Quaternion startRotation;

    public Vector3 TargetPosition {
        get { return transform.position; }
    }

    void Start() {
        // Captured in Start before the first OnStart, so a later revive returns the item to its
        // placed pose.
        startPosition = transform.position;
        startRotation = transform.rotation;

        OnStart();
    }

    public virtual void OnStart() {
        guid = GetInstanceID();
        selfRig = GetComponent<Rigidbody>();
        // The item stays frozen until StartFallDown hands it to physics; running this again on
        // revive refreezes it.
        selfRig.useGravity = false;
        selfRig.isKinematic = true;
        transform.localScale = Vector3.one;

        posFrozen = true;

        // CheckUnlock returns true here but can be overridden; a locked item refuses
        // StartFallDown.
        unlocked = CheckUnlock(itemId);
        LevelItemManager.Instance.RegisterElement(this);
        // Set rather than added: a revived item is in the registry already.
        ItemsDataInfoGetter.Instance.itemsDataInfoDictionary[GetComponentInChildren<Collider>()] = this;

        isDead = false;
        isFalling = false;
        fallDownTimer = 0.0f;

        // On the first run Start has just captured this pose, so only a revive changes anything.
        if (reviveInRoyaleMode) {
            transform.position = startPosition;
            transform.rotation = startRotation;
        }
    }

    public int GetRewardExp() {
        return score;
    }

    public int GetItemLevel() {
        return eatLevel;
    }

    public void LockTarget(bool flag) {
        holeLocked = flag;
    }

    public bool CanLock() {
        return !holeLocked;
    }

    public virtual void ItemDie() {
    }

    /// <summary>
    /// Returns false for a locked item without touching physics; posFrozen makes the
    /// kinematic-to-dynamic switch happen once per life.
    /// </summary>
    public virtual bool StartFallDown(int layer) {
        if (!unlocked)
            return false;

        if (posFrozen) {
            selfRig.useGravity = true;
            selfRig.isKinematic = false;
            posFrozen = false;
        }

        isFalling = true;

        return true;
    }

    public virtual void StopFallDown(int layer) {
        isFalling = false;
    }

    public string GetItemId() {
        return itemId;
    }

    public virtual bool GetItemIsHangUp() {
        return false;
    }

    public virtual bool CheckUnlock(string itemId) {
        return true;
    }

    /// <summary>
    /// Battle royale items are deactivated rather than destroyed so LevelItemManager can queue and
    /// revive them; one that the queue revives at once is no longer dead and stays active.
    /// </summary>
    public virtual void Kill() {
        // Set before UnregisterElement, because that call may revive this same item through
        // OnStart, which clears the flag before the check below.
        isDead = true;
        LevelItemManager.Instance.UnregisterElement(this);

        // Revivable humans restart a HumanRevive timer, which later spawns a fresh human.
        if (isRevivable) {
            (FindObjectOfType(typeof(HumanRevive)) as HumanRevive).StartTiming();
        }

        if (!reviveInRoyaleMode) {
            Destroy(gameObject);
        } else if (isDead) {
            gameObject.SetActive(false);
        }
    }

    public void Change2NormalMaterial() {
        // Puts lowpassMaterial on the first child renderer; LevelItemManager calls this once the
        // player reaches the item's lowPolyLevel.
        GetComponentInChildren<Renderer>().sharedMaterial = lowpassMaterial;
    }

    #region 实现IEqualityComparer接口，用于HashSet

    /// <summary>
    /// Both arguments are cast with as, so each must be an ItemInfo; they are compared by guid, not
    /// by reference.
    /// </summary>
    public bool Equals(object x, object y) {
        return (x as ItemInfo).guid == (y as ItemInfo).guid;
    }

    public int GetHashCode(object obj) {
        return (obj as ItemInfo).guid.GetHashCode();
    }

    public bool Equals(ItemInfo x, ItemInfo y) {
        return x.guid == y.guid;
    }

    public int GetHashCode(ItemInfo obj) {
        return obj.guid.GetHashCode();
    }

    #endregion

    #region 实现IEquatable接口

    /// <summary>
    /// Matches the comparer methods above: equal guids mean equal items.
    /// </summary>
    public bool Equals(ItemInfo other) {
        return guid == other.guid;
    }

    #endregion
}

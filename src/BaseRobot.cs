/*
 * Drives a computer-controlled black hole on top of PlayerController. It picks items from
 * LevelItemManager's shared item list, steps toward them each frame at moveSpeed inside a ±142
 * square, and revives RespawnTime seconds after dying. Movement goes through SetDirection, which
 * marks the robot as arrived when a step is nearly zero. UpdateWaitTimer then counts up; after
 * maxWaitTime it raises the item's robotRequireSize and zeroes changeTargetTimer so the caller
 * drops the target. Target searches prune dead items through the manager's removedIndex list, and
 * FindClosestTarget locks its pick until ReleaseCloseTarget unlocks it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Gravity.ColorRoad;

public class BaseRobot : PlayerController, IPositionMonitorTarget
{
    /// <summary>
    /// Seconds DelayRevive waits after ItemDie before calling ItemRevive.
    /// </summary>
    private const float RespawnTime = 4;
    public GameObject[] iconBg;
    public GameObject[] iconStar;
    public Text enemyNameText;
    /// <summary>
    /// Multiplier on holeSize giving the radius AreHoleAround searches; with 5 and a holeSize of
    /// 1.34 the radius is 6.7 units.
    /// </summary>
    public float holeCloseDistance = 5;

    /// <summary>
    /// Seconds the robot may stay marked as arrived before UpdateWaitTimer gives up on its current
    /// item.
    /// </summary>
    public float maxWaitTime = 1;
    public Canvas canvas;
    protected float changeTargetTimer;    //换目标的倒计时
    protected Transform target;   //当前追踪目标
    protected Transform farTarget;
    /// <summary>
    /// Item locked by FindClosestTarget; it stays locked until ReleaseCloseTarget unlocks and
    /// clears it.
    /// </summary>
    protected IEatableTarget closeEatableTarget;
    /// <summary>
    /// Set by SetDirection when a step is almost zero; while true, SetDirection ignores new
    /// directions and UpdateWaitTimer counts.
    /// </summary>
    private bool reachTarget;
    private float waitTimer;

    /// <summary>
    /// Each icon array needs at least one entry, since one random star and one random background
    /// are switched on.
    /// </summary>
    private void InitFollowItem()
    {
        enemyNameText.text = playerName;
        iconStar[UnityEngine.Random.Range(0, iconStar.Length)].SetActive(true);
        iconBg[UnityEngine.Random.Range(0, iconBg.Length)].SetActive(true);
    }

    IEnumerator DelayRevive()
    {
        yield return new WaitForSeconds(RespawnTime);
        ItemRevive();
    }

    protected void UpdateWaitTimer()
    {
        // Counts only while the robot is marked as arrived.
        if (!reachTarget) return;
        waitTimer += Time.deltaTime;
        if (waitTimer > maxWaitTime)
        {
            // Raising robotRequireSize above the robot's level makes both target searches skip the
            // item: at level 2, an item needing 2 becomes 3 and is ignored until the robot reaches
            // level 3.
            if (closeEatableTarget is ItemInfo item)
            {
                item.robotRequireSize++;
            }
            // Clearing the flag lets SetDirection steer again, and a zero changeTargetTimer is
            // already in the past, so the caller's next deadline check drops the target.
            reachTarget = false;
            changeTargetTimer = 0;
        }
    }

    protected override void InitializeLevelInfo()
    {
        // Resets progress to level 1 and resizes the hole from that level's data.
        currentLevel = 1;
        experience = 0;
        expImage.fillAmount = 0;
        levelUpEffect.Stop();
        holeItemData = GameDataSet.Instance.GetHoleData(currentLevel);
        blackHolePic.transform.localScale = holeItemData.HoleScale * Vector3.one;
        // The pipe and the logical hole both use 0.67 of the hole picture scale; with
        // originalHoleSize 1 and HoleScale 2, holeSize and the collider radius become 1.34.
        pipe.transform.localScale = blackHolePic.transform.localScale * 0.67f;
        holeSize = originalHoleSize * holeItemData.HoleScale * 0.67f;
        holeCollider.radius = holeSize;
        moveSpeed = holeItemData.MoveSpeed;
    }

    protected void SetDirection(Vector3 dir)
    {
        if (reachTarget) return;
        // A squared length under 0.0001 means a step shorter than 0.01 units, which is treated as
        // arrived or stuck; the wait timer restarts from zero.
        if (dir.sqrMagnitude < 0.0001f)
        {
            reachTarget = true;
            waitTimer = 0;
            return;
        }
        // The direction flag points opposite to the travel direction.
        directionFlag.transform.forward = -dir;
        transform.forward = dir;
    }

    protected override void OnStart()
    {
        // base.OnStart runs first, then the robot marks itself as non-player and joins
        // EnemyPositionMonitor, which reads MonitorType.
        base.OnStart();
        isPlayer = false;
        InitFollowItem();
        EnemyPositionMonitor.Instance.AddTarget(this);
    }

    protected void GoToFurthestTarget()
    {
        // Works in two phases: a call with no target only searches and, on success, sets a
        // 5-second deadline; later calls move. If the search finds nothing, the next call searches
        // again.
        if (farTarget == null)
        {
            farTarget = FindFurthestTarget();
            if (farTarget)
            {
                //尝试换个目标的计时
                changeTargetTimer = Time.time + 5;
            }
        }
        else
        {
            // Moves at most moveSpeed units per second and keeps the robot's own height.
            Vector3 targetPos = Vector3.MoveTowards(transform.position, farTarget.position, Time.deltaTime * moveSpeed);

            Vector3 currentPos = transform.position;
            targetPos.y = currentPos.y;
            // The facing comes from the step before it is clamped to the ±142 square on x and z.
            SetDirection(targetPos - currentPos);
            targetPos.x = Mathf.Clamp(targetPos.x, -142, 142);
            targetPos.z = Mathf.Clamp(targetPos.z, -142, 142);
            transform.position = targetPos;
            //等待的时间超过换目标的计时，换个目标
            if (changeTargetTimer - Time.time < 0)
            {
                // Dropping the target after the deadline makes the next call search afresh, and it
                // may pick the same item.
                farTarget = null;
            }
        }
    }

    /// <summary>
    /// Keeps the item with the largest squared distance, starting from float.MinValue so any live
    /// candidate wins.
    /// </summary>
    protected Transform FindFurthestTarget()
    {
        // removedIndex is the manager's shared scratch list: it is cleared here, filled with the
        // indexes of dead items, and consumed by RemoveUnusedItem after the loop.
        List<ItemInfo> itemList = LevelItemManager.Instance.elementContainer;
        List<int> removedIndex = LevelItemManager.Instance.removedIndex;
        removedIndex.Clear();
        ItemInfo furthestItem = null;
        float longestDist = float.MinValue;
        int containerSize = itemList.Count;
        Vector3 current = transform.position;
        for (int index = 0; index < containerSize; index++)
        {
            ItemInfo item = itemList[index];
            if (item.isDead)
            {
                removedIndex.Add(index);
                continue;
            }
            //不能吃不是当前水平的物品
            if (!item.unlocked) continue;
            // Unlike FindClosestTarget, this search sets no lower bound on robotRequireSize.
            if (item.robotRequireSize > currentLevel) continue;
            Transform itemTransform = item.transform;
            Vector3 itemPosition = itemTransform.position;

            // Items more than 2 units above the robot are left out.
            if (itemPosition.y - transform.position.y > 2) continue;
            //选择最远的物品
            float dist = (itemPosition - current).sqrMagnitude;
            // A tie keeps the earlier item; this search neither locks its pick nor sets
            // closeEatableTarget.
            if (dist <= longestDist)
                continue;

            furthestItem = item;

            longestDist = dist;
        }
        LevelItemManager.Instance.RemoveUnusedItem();
        return furthestItem != null ? furthestItem.transform : null;
    }

    protected virtual Transform FindClosestTarget()
    {
        // Prunes like FindFurthestTarget, but accepts only items that no other hole has locked and
        // whose robotRequireSize is from currentLevel - 3 to currentLevel, so level 5 accepts 2 to
        // 5.
        List<ItemInfo> itemList = LevelItemManager.Instance.elementContainer;
        List<int> removedIndex = LevelItemManager.Instance.removedIndex;
        removedIndex.Clear();
        ItemInfo closestItem = null;
        float shortestDist = float.MaxValue;
        int containerSize = itemList.Count;
        Vector3 current = transform.position;
        for (int index = 0; index < containerSize; index++)
        {
            ItemInfo item = itemList[index];
            if (item.isDead)
            {
                removedIndex.Add(index);
                continue;
            }
            //不能吃不是当前级的物品
            if (!item.unlocked) continue;
            //不能吃其他黑洞控制的物品
            if (item.holeLocked) continue;
            //需要大于现在的可吃程度
            if (item.robotRequireSize > currentLevel || item.robotRequireSize < currentLevel - 3) continue;
            Transform itemTransform = item.transform;
            //选择最近的物品
            float dist = (itemTransform.position - current).sqrMagnitude;
            // An equal distance replaces the earlier pick. A squared distance under 25 (within 5
            // units) ends the loop at once, so the result is the first item that close, not
            // necessarily the nearest.
            if (dist > shortestDist)
                continue;
            closestItem = item;
            shortestDist = dist;
            if (dist < 25)
                break;
        }
        LevelItemManager.Instance.RemoveUnusedItem();

        if (closestItem != null)
        {
            // The pick is locked and kept in closeEatableTarget, overwriting the earlier value;
            // ReleaseCloseTarget is what unlocks it again.
            closeEatableTarget = closestItem;
            closeEatableTarget.LockTarget(true);
        }
        return closestItem != null ? closestItem.transform : null;
    }

    protected virtual void ReleaseCloseTarget()
    {
        // Does nothing when no item is held, so repeated calls are harmless.
        if (closeEatableTarget == null) return;
        closeEatableTarget.LockTarget(false);
        closeEatableTarget = null;
    }

    protected bool AreHoleAround()
    {
        List<PlayerController> holeContainer = LevelItemManager.Instance.holesContainer;
        PlayerController closestHole = null;
        float shortestDist = float.MaxValue;
        // Squared radius, compared with squared distances: holeCloseDistance 5 and holeSize 1.34
        // give 44.89.
        float checkDis = holeCloseDistance * holeCloseDistance * holeSize * holeSize;
        foreach (var hole in holeContainer)
        {
            if (hole == null) continue;
            if (hole == this) continue;
            // Only holes above this robot's level count; missing entries and the robot itself are
            // skipped.
            if (hole.GetItemLevel() <= currentLevel) continue;
            float dist = (hole.transform.position - transform.position).sqrMagnitude;
            if (dist > checkDis) continue;
            if (dist > shortestDist) continue;
            closestHole = hole;
            shortestDist = dist;
        }
        // True when at least one such hole lies within the radius.
        return closestHole != null;
    }

    public override void ItemDie()
    {
        base.ItemDie();
        // The base death handling runs first, and revival follows after RespawnTime seconds.
        StartCoroutine(DelayRevive());
    }

    public PositionMonitorTargetType MonitorType
    {
        get
        {
            return PositionMonitorTargetType.Enemy;
        }
    }
}

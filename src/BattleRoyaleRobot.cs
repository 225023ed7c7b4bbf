/*
 * A battle royale robot that, each frame, chases a smaller hole, keeps eating one item, or chooses
 * what to do next, in that order of priority. Attack chances come from SetTargetHole, whose reach
 * and preference for the player grow with BattleRoyaleViewModel's 0-1 attack weight. Items come
 * from an override of FindClosestTarget. The static nbTargetPlayer goes up when a robot starts
 * chasing the player and down when it drops that chase or is destroyed; once it reaches two, other
 * robots stop favouring the player. On death the robot leaves the level instead of reviving.
 */
using UnityEngine;

public class BattleRoyaleRobot : BaseRobot
{
    /// <summary>
    /// Static, so every BattleRoyaleRobot reads and changes the same count.
    /// </summary>
    public static int nbTargetPlayer;  //当前追逐玩家的机器人数量

    /// <summary>
    /// Each Vector2 holds a minimum in x and a maximum in y for Random.Range.
    /// </summary>
    public Vector2 targetLockRange;   //吃饭持续时间范围
    public Vector2 attackLockRange;   //寻找猎物持续时间范围
    public Vector2 changeTargetRange; //换目标范围
    public Vector2 minDistance;
    public Vector2 maxDistance;
    //临时变量
    private float attackTimer;
    private PlayerController targetHole;  //机器人主动攻击的猎物
    private bool firstTarget = true;

    protected override void OnUpdate()
    {
        // Runs first, so a robot that waited too long at an item has its deadline zeroed before
        // the checks below.
        UpdateWaitTimer();

        if (isDead)
        {
            // A dead robot drops its hunt and gives back its share of nbTargetPlayer.
            if (targetHole != null && targetHole.isPlayer)
            {
                nbTargetPlayer--;
            }
            targetHole = null;
        }
        //优先攻击
        if (targetHole != null)
        {
            // The hunt ends when the prey is dead or no longer smaller than this robot.
            if (targetHole.IsDead || targetHole.HoleSize >= holeSize)
            {
                if (targetHole.isPlayer)
                {
                    nbTargetPlayer--;
                }
                targetHole = null;
            }
            else
            {
                // Steps like GoToFurthestTarget: moveSpeed units per second at constant height,
                // clamped to ±142 on x and z.
                Vector3 targetPos = Vector3.MoveTowards(transform.position, targetHole.transform.position, Time.deltaTime * moveSpeed);
                targetPos.y = transform.position.y;
                SetDirection(targetPos - transform.position);
                targetPos.x = Mathf.Clamp(targetPos.x, -142, 142);
                targetPos.z = Mathf.Clamp(targetPos.z, -142, 142);
                transform.position = targetPos;
                //等待的时间超过换目标的计时，换个目标
                if (changeTargetTimer - Time.time < 0 || transform.position == targetHole.transform.position)
                {
                    // Reached when the deadline has passed or the robot stands exactly on the
                    // prey; the shared count drops only when the prey is the player.
                    if (targetHole.isPlayer)
                    {
                        nbTargetPlayer--;
                    }
                    targetHole = null;
                }
            }
        }
        else if (target != null)
        {//继续吃饭
            Vector3 targetPos = Vector3.MoveTowards(transform.position, target.position, Time.deltaTime * moveSpeed);
            targetPos.y = transform.position.y;
            SetDirection(targetPos - transform.position);
            targetPos.x = Mathf.Clamp(targetPos.x, -142, 142);
            targetPos.z = Mathf.Clamp(targetPos.z, -142, 142);
            transform.position = targetPos;
            //等待的时间超过换目标的计时，换个目标
            if (changeTargetTimer - Time.time < 0 || transform.position == target.position)
            {
                // Unlocks the item so that other holes may pick it; the next frame chooses anew.
                ReleaseCloseTarget();
                target = null;
            }
        }
        else
        {//准备吃饭
            // An attack is tried first; when it yields a hole, item hunting waits until the next
            // frame.
            SetTargetHole();
            if (targetHole != null)
            {
                target = null;
                return;
            }
            // With no item found, target stays null and the choice repeats next frame.
            target = FindClosestTarget();
            if (target != null)
            {
                // The eating deadline is random within targetLockRange.
                changeTargetTimer = Time.time + UnityEngine.Random.Range(targetLockRange.x, targetLockRange.y);
            }
            firstTarget = false;
        }
    }
    /// <summary>
    /// 主动攻击其他人
    /// </summary>
    protected override Transform FindClosestTarget()
    {
        // Mirrors BaseRobot.FindClosestTarget, with the same level window and 5-unit early exit,
        // but it does not skip items locked by other holes, so this robot can lock an item another
        // hole already holds.
        var itemList = LevelItemManager.Instance.elementContainer;
        var removedIndex = LevelItemManager.Instance.removedIndex;
        removedIndex.Clear();
        ItemInfo closestItem = null;
        float shortestDist = float.MaxValue;
        var containerSize = itemList.Count;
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
            //需要大于现在的可吃程度
            if (item.robotRequireSize > currentLevel || item.robotRequireSize < currentLevel - 3) continue;
            //选择最近的物品
            float dist = (item.transform.position - current).sqrMagnitude;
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
            closeEatableTarget = closestItem;
            closeEatableTarget.LockTarget(true);
        }
        return closestItem != null ? closestItem.transform : null;
    }



    private void SetTargetHole()
    {
        // Any previous hunt is dropped first, so each call starts with no prey.
        if (targetHole != null && targetHole.isPlayer)
        {
            nbTargetPlayer--;
        }
        targetHole = null;
        //进度 0-1
        float progress = BattleRoyaleViewModel.Instance.GetCurrentAttackWeight();
        // attackTimer works as a two-step clock. Zero means idle, so the first call arms it with a
        // random delay from attackLockRange. Once that time passes, one hunt is attempted and the
        // clock returns to zero; calls in between return with no prey.
        if (attackTimer == 0)
        {
            attackTimer = Time.time + UnityEngine.Random.Range(attackLockRange.x, attackLockRange.y);
        }
        else if (attackTimer - Time.time < 0)
        {
            attackTimer = 0;
            //看看有没有没超过的，
            //对玩家的锁定
            float minDist = Mathf.Lerp(200, 20000, progress);
            float maxDist = Mathf.Lerp(500, 5000000, progress);
            // Player priority is granted when a roll beats progress: it is likely early on (about
            // 75% at progress 0.25) and never happens at progress 1.
            targetHole = FindClosestHole(UnityEngine.Random.Range(0f, 1f) > progress, UnityEngine.Random.Range(minDist, maxDist));
            if (targetHole != null && targetHole.isPlayer)
            {
                nbTargetPlayer++;
                // Chases of the player last longer as the round goes on: Lerp(5, 30, 0.5) gives
                // 17.5 seconds.
                changeTargetTimer = Time.time + Mathf.Lerp(5, 30, progress);
            }
            else
            {
                // Other prey, or none, gets a random deadline from changeTargetRange.
                changeTargetTimer = Time.time + UnityEngine.Random.Range(changeTargetRange.x, changeTargetRange.y);
            }
        }
    }

    private PlayerController FindClosestHole(bool targetPlayerPriority = false, float distanceMax = 0)
    {
        var holeContainer = LevelItemManager.Instance.holesContainer;
        // Once two robots chase the player, later searches stop favouring it.
        if (nbTargetPlayer >= 2)
        {
            targetPlayerPriority = false;
        }
        PlayerController closestHole = null;
        float shortestDist = float.MaxValue;
        foreach (var hole in holeContainer)
        {
            if (hole == null || hole == this) continue;
            // Only living holes strictly smaller than this robot and within the squared
            // distanceMax qualify; the default of 0 admits only holes at exactly the same
            // position.
            if (hole.HoleSize >= holeSize) continue;
            if (hole.IsDead) continue;
            float dist = (hole.transform.position - transform.position).sqrMagnitude;
            if (dist > distanceMax) continue;
            // Ties keep the earlier hole. With priority, the loop stops at the first player hole
            // that is the nearest so far, even if a later hole is nearer.
            if (dist >= shortestDist) continue;
            shortestDist = dist;
            closestHole = hole;
            //优先找玩家的问题
            if (targetPlayerPriority && hole.isPlayer)
            {
                break;
            }
        }
        return closestHole;
    }



    /// <summary>
    /// A robot that dies or leaves with its scene while chasing the player drops the chase here;
    /// the player may already be destroyed with the scene, so only the reference is checked.
    /// </summary>
    private void OnDestroy()
    {
        if (!ReferenceEquals(targetHole, null) && targetHole.isPlayer)
        {
            nbTargetPlayer--;
        }
    }

    /// <summary>
    /// Unlike the base robot, battle royale robots never revive; they give back the medal and the
    /// item they hold, and leave the registry and the scene.
    /// </summary>
    public override void ItemDie()
    {
        LevelItemManager.Instance.DetachMedal(this);
        // The held item is unlocked before the robot is destroyed, so other holes can target it.
        ReleaseCloseTarget();
        LevelItemManager.Instance.UnregisterHole(this);
        EnemyPositionMonitor.Instance.RemoveTarget(this);
        Destroy(gameObject);
    }
}

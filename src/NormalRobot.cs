/*
 * Steers a robot that chases or flees by picking close or far targets, keeping each one for a
 * random time within targetLockRange.
 */
using UnityEngine;

public class NormalRobot : BaseRobot {
    public Vector2 targetLockRange = new Vector2(1.1f, 2.5f);
    [Range(0, 1)]
    public float attackWeight = 0.5f;

    private bool runAway = false;
    private bool attackOver = false;

    protected override void OnStart() {
        base.OnStart();
        // True with a chance of about 1 - attackWeight; such a robot always picks the closest
        // target when it has none.
        attackOver = Random.Range(0f, 1f) > attackWeight;
    }

    protected override void OnUpdate() {
        UpdateWaitTimer();

        if (isDead) {
            GoToFurthestTarget();
            return;
        }

        // 眼睛始终要盯着目标
        if (target != null) {
            // Steps at most moveSpeed * deltaTime toward the target at the robot's own height.
            Vector3 lookPos = Vector3.MoveTowards(transform.position, target.position, Time.deltaTime * moveSpeed);

            Vector3 orgPos = transform.position;
            lookPos.y = orgPos.y;

            // The direction uses the step before clamping; the position is then held within ±142
            // on x and z.
            SetDirection(lookPos - orgPos);
            lookPos.x = Mathf.Clamp(lookPos.x, -142, 142);
            lookPos.z = Mathf.Clamp(lookPos.z, -142, 142);
            transform.position = lookPos;

            // The lock expires once Time.time passes changeTargetTimer, which drops the target and
            // ends any flight.
            if (changeTargetTimer - Time.time < 0) {
                target = null;
                ReleaseCloseTarget();

                if (runAway) {
                    runAway = false;
                }
            }

            // runAway keeps the robot from re-picking a far target every frame until its lock runs
            // out.
            if (AreHoleAround() && !runAway) {
                target = FindFurthestTarget();

                if (target != null) {
                    changeTargetTimer = Time.time + Random.Range(targetLockRange.x, targetLockRange.y);
                    runAway = true;
                }
            }

        } else { //如果目标丧失
            if (attackOver) {
                target = FindClosestTarget();
            } else {
                // A robot without attackOver picks closest or furthest with even odds.
                float value = Random.Range(0f, 1f);
                if (value < 0.5f) {
                    target = FindClosestTarget();
                } else {
                    target = FindFurthestTarget();
                }
            }

            if (target != null)
                changeTargetTimer = Time.time + Random.Range(targetLockRange.x, targetLockRange.y);
        }
    }
}

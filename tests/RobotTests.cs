using System;
using UnityEngine;
using Xunit;

public class RobotTests
{
    public RobotTests()
    {
        Play.Reset();
    }

    static ItemInfo Item(float x, int size, float y = 0)
    {
        ItemInfo item = Scenes.Item<ItemInfo>(new GameObject("Item"), new Vector3(x, y, 0));
        item.robotRequireSize = size;
        return item;
    }

    static T Hole<T>(string name, float x) where T : PlayerController
    {
        T hole = UnityEngine.Object.Instantiate(Scenes.Hole<T>(name), new Vector3(x, 0, 0), Quaternion.identity).GetComponent<T>();
        hole.playerName = name;
        ScoreViewModel.Instance.AddBlackHoleInfo(name, 1, 0, 1);
        return hole;
    }

    /// <summary>
    /// A level holding only what a robot needs, with the items and holes that build adds.
    /// </summary>
    static void Lab(bool royale, Action build)
    {
        Play.Load("Lab", () =>
        {
            LevelItemManager manager = Scenes.Add<LevelItemManager>("LevelItemManager");
            manager.medal = new GameObject("Medal");
            if (royale) manager.royaleGameVM = Scenes.Add<BattleRoyaleViewModel>("BattleRoyaleViewModel");
            Scenes.Add<EnemyPositionMonitor>("EnemyPositionMonitor");
            Scenes.Add<ItemsDataInfoGetter>("ItemsDataInfoGetter");
            Scenes.Add<ScoreViewModel>("ScoreViewModel");
            build();
        });
    }

    [Fact]
    public void CityRobotChasesTheNearestItemFleesABiggerHoleAndReleasesWhenTheLockEnds()
    {
        ItemInfo near = null;
        NormalRobot robot = null;
        Lab(false, () =>
        {
            near = Item(20, 1);
            Item(-100, 1);
            robot = Hole<NormalRobot>("Robot", 0);
            robot.attackWeight = 0;
            robot.targetLockRange = new Vector2(2, 2);
        });
        Play.Run(0.5f);
        Assert.True(near.holeLocked);
        Assert.True(robot.transform.position.x > 4);

        PlayerController big = Hole<PlayerController>("Big", robot.transform.position.x + 3);
        big.currentLevel = 5;
        near.robotRequireSize = 5;
        float x = robot.transform.position.x;
        Play.Run(0.5f);
        Assert.True(robot.transform.position.x < x - 3);
        Assert.True(near.holeLocked);
        Play.Run(2);
        Assert.False(near.holeLocked);
    }

    [Fact]
    public void RobotTargetsItemsOfItsRangeAndTheFurthestBelowTwoUnitsUp()
    {
        ItemInfo inRange = null, nearer = null, furthest = null;
        NormalRobot robot = null;
        Lab(false, () =>
        {
            Item(1, 1);
            Item(2, 6);
            inRange = Item(4, 4);
            nearer = Item(1, 4);
            furthest = Item(-60, 2);
            Item(80, 1, 5);
            robot = Hole<NormalRobot>("Robot", 0);
            robot.enabled = false;
        });
        robot.currentLevel = 5;

        // Sizes 2 to 5 for level 5, and a candidate within 5 units ends the search.
        Assert.Same(inRange.transform, Play.Call(robot, "FindClosestTarget"));
        Assert.True(inRange.holeLocked);
        Assert.Same(furthest.transform, Play.Call(robot, "FindFurthestTarget"));
        Assert.False(nearer.holeLocked);
    }

    [Fact]
    public void RoyaleRobotEatsItemsHuntsASmallerPlayerAndDiesForGood()
    {
        BattleRoyaleRobot robot = null;
        PlayerController player = null;
        Lab(true, () =>
        {
            Item(-100, 1);
            robot = Hole<BattleRoyaleRobot>("Robot", 0);
            robot.targetLockRange = new Vector2(0.2f, 0.2f);
            robot.attackLockRange = new Vector2(0.5f, 0.5f);
            player = Hole<PlayerController>("Tester", 5);
            player.isPlayer = true;
            player.originalHoleSize = 0.1f;
        });
        Play.Run(0.2f);
        Assert.True(robot.transform.position.x < 0);

        for (int i = 0; i < 60 && BattleRoyaleRobot.nbTargetPlayer == 0; i++)
            Engine.Step(Play.Frame);
        Assert.Equal(1, BattleRoyaleRobot.nbTargetPlayer);
        float x = robot.transform.position.x;
        Play.Run(0.1f);
        Assert.True(robot.transform.position.x > x);
        player.isDead = true;
        Engine.Step(Play.Frame);
        Assert.Equal(0, BattleRoyaleRobot.nbTargetPlayer);

        // Dying while it chases the player drops the chase too.
        player.isDead = false;
        for (int i = 0; i < 120 && BattleRoyaleRobot.nbTargetPlayer == 0; i++)
            Engine.Step(Play.Frame);
        Assert.Equal(1, BattleRoyaleRobot.nbTargetPlayer);
        robot.ItemDie();
        Assert.Equal(0, BattleRoyaleRobot.nbTargetPlayer);
        Assert.True(robot == null);
        Assert.Equal(1, BattleRoyaleViewModel.Instance.HoleCount);
        Assert.Empty(EnemyPositionMonitor.Instance.targets);
    }

    [Fact]
    public void RoyaleRobotPrefersThePlayerUnlessTwoRobotsChaseIt()
    {
        BattleRoyaleRobot robot = null;
        PlayerController other = null;
        Lab(true, () =>
        {
            robot = Hole<BattleRoyaleRobot>("Robot", 0);
            robot.enabled = false;
            Hole<PlayerController>("Tester", 5).isPlayer = true;
            other = Hole<PlayerController>("Other", -3);
        });
        robot.holeSize = 2;

        Assert.True(((PlayerController)Play.Call(robot, "FindClosestHole", true, 100f)).isPlayer);
        BattleRoyaleRobot.nbTargetPlayer = 2;
        Assert.Same(other, Play.Call(robot, "FindClosestHole", true, 100f));
        Assert.Null(Play.Call(robot, "FindClosestHole", true, 4f));
        BattleRoyaleRobot.nbTargetPlayer = 0;
    }

    [Fact]
    public void RobotStartsAtLevelOneAndRaisesAnItemItStallsOn()
    {
        ItemInfo item = null;
        NormalRobot robot = null;
        Lab(false, () =>
        {
            // Within the robots' size but too big to swallow.
            item = Item(3, 1);
            item.eatLevel = 2;
            robot = Hole<NormalRobot>("Robot", 0);
            robot.attackWeight = 0;
            robot.targetLockRange = new Vector2(10, 10);
        });
        Assert.Equal(1, robot.currentLevel);
        Assert.Equal(0.67f, robot.HoleSize, 4);
        Assert.Equal(robot.HoleSize, robot.holeCollider.radius);
        Assert.Equal(10, robot.moveSpeed);

        Play.Run(2);
        Assert.Equal(2, item.robotRequireSize);
    }

    [Fact]
    public void RoyaleRobotLeavesAnItemBelowItThatItStallsOn()
    {
        ItemInfo item = null;
        BattleRoyaleRobot robot = null;
        Lab(true, () =>
        {
            item = Item(3, 1, -1);
            item.eatLevel = 2;
            Item(-20, 1);
            robot = Hole<BattleRoyaleRobot>("Robot", 0);
            robot.targetLockRange = new Vector2(10, 10);
        });

        Play.Run(2);
        Assert.Equal(2, item.robotRequireSize);
        Assert.True(robot.transform.position.x < 2);
    }
}

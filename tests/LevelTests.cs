using System.Collections.Generic;
using System.Linq;
using Gravity.ColorRoad;
using Gravity.Common.MessageBox;
using Gravity.DataBinding;
using Gravity.Platform.Android;
using UnityEngine;
using Xunit;

public class LevelTests
{
    public LevelTests()
    {
        Play.Reset();
    }

    [Fact]
    public void PauseStopsTimeContinueResumesAndBackReturnsToTheMainMenu()
    {
        Play.Load("City");
        Play.Run(3.5f);
        GameMenuViewModel menu = GameMenuViewModel.Instance;
        GameObject camera = menu.uiCamera;

        menu.PauseGame.Execute();
        Assert.False(camera.activeSelf);
        Assert.Equal("PauseMessageBox", MessageBoxManager.Instance.CurrentMessagebox);
        Assert.Equal("pause", AdvertisementManager.Instance.shownAds.Last());
        string round = menu.RoundTime;
        Play.Run(2);
        Assert.Equal(round, menu.RoundTime);

        menu.Continue.Execute();
        Assert.True(camera.activeSelf);
        Assert.Null(MessageBoxManager.Instance.CurrentMessagebox);
        Play.Run(2);
        Assert.NotEqual(round, menu.RoundTime);

        menu.PauseGame.Execute();
        menu.BackMainMenu.Execute();
        Engine.Step(Play.Frame);
        Assert.NotNull(BindingManager.Instance.GetSource(MainMenuViewModel.BindName));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RoundCountsReadyTimeAndAlarmThenSettlesAndTheSwallowedPlayerRevives()
    {
        Play.Load("City");
        GameMenuViewModel menu = GameMenuViewModel.Instance;
        PlayerController player = ScoreViewModel.Instance.player;
        Assert.Equal(MenuSwitch.ReadyMenu, menu.MenuSwitcher);
        Assert.Equal(3, menu.ReadyTime);
        Play.Run(2.1f);
        Assert.Equal(1, menu.ReadyTime);
        Assert.False(menu.IsReady);
        Play.Run(1);
        Assert.True(menu.IsReady);
        Assert.Equal(MenuSwitch.None, menu.MenuSwitcher);
        Assert.Equal("01:00", menu.RoundTime);

        // A robot bigger than the player runs into it.
        BaseRobot robot = LevelItemManager.Instance.holesContainer.OfType<BaseRobot>().First();
        robot.holeSize = 5;
        robot.transform.position = player.transform.position;
        Engine.Step(Play.Frame);
        Assert.True(player.IsDead);
        Assert.Equal(MenuSwitch.DeathMenu, menu.MenuSwitcher);
        Assert.Equal("<color=red>" + robot.playerName + "</color>吞食了你", menu.KillerName);
        Assert.Equal(4, menu.DeathTime);
        Play.Run(3.1f);
        Assert.Equal(1, menu.DeathTime);
        Play.Run(1.2f);
        Assert.False(player.IsDead);
        Assert.Equal(MenuSwitch.None, menu.MenuSwitcher);
        Assert.True(menu.uiCamera.activeSelf);

        for (int i = 0; i < 3000 && menu.RoundTime != "00:10"; i++)
            Engine.Step(Play.Frame);
        Assert.Equal(MenuSwitch.AlarmMenu, menu.MenuSwitcher);
        Assert.Equal("10秒倒计时", menu.AlarmTime);
        Play.Run(10);
        Assert.True(Play.Find<RoundTimer>().isGameOver);
        Assert.Equal("00:00", menu.RoundTime);
        Assert.Equal(MenuSwitch.GameOverMenu, menu.MenuSwitcher);
        Assert.False(menu.uiCamera.activeSelf);
        Assert.Contains("level_failed", WBServiceProvider.Instance.openAds);
    }
    [Fact]
    public void RoyaleWinnerSeesEveryKillGetsTheFirstRankOnceAndDoublesItOnce()
    {
        Play.Load("BattleRoyale");
        BattleRoyaleViewModel royale = BattleRoyaleViewModel.Instance;
        PlayerController player = ScoreViewModel.Instance.player;
        PlayerMsg server = LocalServerService.Instance.player;
        bool flew = false;
        royale.FlyTrigger.AddListener(value => flew = value);
        royale.battleRoyaleTime = 8;
        Assert.Equal(8, royale.HoleCount);

        foreach (BattleRoyaleRobot robot in LevelItemManager.Instance.holesContainer.OfType<BattleRoyaleRobot>().ToList())
        {
            string name = robot.playerName;
            robot.transform.position = player.transform.position;
            Engine.Step(Play.Frame);
            Assert.True(robot == null);
            Assert.Equal("Tester<color=white>吞食了</color>" + name, royale.BattleKillInfo);
        }
        Assert.Equal(1, royale.HoleCount);
        Assert.Equal(MenuSwitch.WinnerEffect, GameMenuViewModel.Instance.MenuSwitcher);
        Assert.Equal("<color=#00FF00>1</color>", royale.RankInfo);
        Assert.Contains(royale.KillInfo, BattleRoyaleViewModel.RankTopHint);
        Assert.Equal(new[] { 100, 120 }, new[] { royale.GoldCount, royale.ExpCount });
        Assert.Equal(100, RewardGetter.Instance.rankInfoRecord.rankCurrencyReward);
        Assert.Equal("RoyaleStatisticMenu", ScreenManagerEx.Instance.CurrentState);
        Assert.Equal(new[] { 100, 2, 20 }, new[] { server.Currency, server.Level, server.CurrentLevelExp });

        royale.DoubleReward.Execute();
        royale.DoubleReward.Execute();
        Assert.True(flew && royale.DoubleRewardClaim);
        Assert.Equal(200, server.Currency);
        Play.Run(2.1f);
        Assert.False(royale.EnableBattleKill);

        // The round's end gives no second result.
        Play.Run(62);
        Assert.True(Play.Find<RoundTimer>().isGameOver);
        Assert.Equal(200, server.Currency);
        Assert.Equal(1, royale.GetCurrentAttackWeight());
    }

    [Fact]
    public void RoyalePlayerRanksByTheHolesLeftWhenSwallowedAndByTheBoardAtTheEnd()
    {
        Play.Load("BattleRoyale");
        BattleRoyaleViewModel royale = BattleRoyaleViewModel.Instance;
        PlayerController player = ScoreViewModel.Instance.player;
        List<BattleRoyaleRobot> robots = LevelItemManager.Instance.holesContainer.OfType<BattleRoyaleRobot>().ToList();
        string eaten = robots[0].playerName;
        robots[0].transform.position = player.transform.position;
        Engine.Step(Play.Frame);
        robots[1].holeSize = 5;
        robots[1].transform.position = player.transform.position;
        Engine.Step(Play.Frame);

        Assert.True(player.IsDead);
        Assert.Equal(7, royale.Rank);
        Assert.Equal(eaten, royale.KillInfo);
        Assert.Equal(6, royale.HoleCount);

        // Alive at the end of a short round, second on the board.
        Play.Reset();
        Play.Load("ShortRoyale", () =>
        {
            Scenes.Level(false, true);
            Play.Find<RoundTimer>().roundTime = 2;
        });
        royale = BattleRoyaleViewModel.Instance;
        player = ScoreViewModel.Instance.player;
        List<ItemInfo> items = LevelItemManager.Instance.elementContainer.Where(i => i.GetItemLevel() == 1).ToList();
        items[0].score = 2000;
        LevelItemManager.Instance.holesContainer.OfType<BattleRoyaleRobot>().First().transform.position = items[0].transform.position;
        items[1].score = 1000;
        player.transform.position = items[1].transform.position;
        Play.Run(6);
        Assert.Equal(MenuSwitch.GameOverMenu, GameMenuViewModel.Instance.MenuSwitcher);
        Assert.Equal(2, royale.Rank);
        Assert.Equal(80, royale.GoldCount);
    }
    [Fact]
    public void SpawnerDealsPointsAvatarsNamesAndWeightsApart()
    {
        Play.Load("City");
        List<PlayerController> holes = LevelItemManager.Instance.holesContainer;
        PlayerController player = holes.Single(h => h.isPlayer);

        Assert.Equal(8, holes.Count);
        Assert.Equal("Tester", player.playerName);
        Assert.Equal(8, holes.Select(h => h.playerName).Distinct().Count());
        Assert.Equal(8, holes.Select(h => h.avatarObj.transform.Cast<Transform>().Single().name).Distinct().Count());
        Assert.Equal(8, ScoreViewModel.Instance.BlackHoleList.Count);
        Assert.Equal("ICON_dengji_01", FollowBlackHoleMenuViewModel.Instance.IconBgName);
        Assert.Same(player.transform, EnemyPositionMonitor.Instance.centerTarget);
        Assert.Equal(7, EnemyPositionMonitor.Instance.targets.Count);
        Assert.Equal(new[] { 0.25f, 1f }, Play.Find<BlackHoleCreater>().enemySpawnConfig[0].enemyConfig.Select(c => c.probability));
    }

    [Fact]
    public void TornadoWavesStopAfterTheRound()
    {
        Play.Load("SoloMode");

        Play.Run(20.1f);
        List<Tornado> tornados = Engine.SceneObjects().Select(o => o.GetComponent<Tornado>()).Where(t => t != null).ToList();
        Assert.Equal(3, tornados.Count);
        Assert.All(tornados, t => Assert.InRange(t.startLevel, 1, 9));
        // The wave awaited as the round ends still comes; none after it.
        Play.Run(80);
        Assert.Equal(12, Engine.SceneObjects().Count(o => o.GetComponent<Tornado>() != null));
    }

    [Fact]
    public void PlayerSteersSwallowsItemsOfItsLevelGrowsAndItsLevelReachesTheItems()
    {
        Play.Load("SoloMode");
        LevelItemManager manager = LevelItemManager.Instance;
        PlayerController player = ScoreViewModel.Instance.player;
        float x = player.transform.position.x;
        Engine.SetAxis("Horizontal", -1);
        Play.Run(1);
        Engine.SetAxis("Horizontal", 0);
        Assert.Equal(x - 10, player.transform.position.x, 1);
        Assert.Equal(-1, player.transform.forward.x, 3);

        ItemInfo big = manager.elementContainer.First(i => i.GetItemLevel() == 2);
        player.transform.position = big.transform.position;
        Engine.Step(Play.Frame);
        Assert.True(big.GetComponent<Rigidbody>().isKinematic);

        ItemInfo small = manager.elementContainer.First(i => i.GetItemLevel() == 1 && i.lowPolyLevel == 3);
        small.score = 10000;
        player.transform.position = small.transform.position;
        Engine.Step(Play.Frame);
        Assert.Equal(1, GameMenuViewModel.Instance.EatCount);
        Assert.Equal(10000, ScoreViewModel.Instance.PlayerScore);
        Assert.Equal(10, player.currentLevel);
        Assert.Equal(6, player.holeCollider.radius, 3);
        Assert.Equal(14.5f, player.moveSpeed);
        Assert.True(player.levelUpEffect.isPlaying);
        Assert.All(manager.elementContainer.Where(i => i.lowPolyLevel == 3),
            i => Assert.Equal("Normal", i.GetComponentInChildren<Renderer>().sharedMaterial.name));
        Assert.All(manager.elementContainer.OfType<RevivableItemInfo>(), i => Assert.False(i.CurrentAnimator.enabled));

        Play.Run(1.5f);
        Assert.True(small == null);
        Assert.Equal(1f / 43, SoloGameViewModel.Instance.Progress, 4);
    }
    [Fact]
    public void RemovingDeadItemsKeepsTheLiveOnes()
    {
        Play.Load("City");
        LevelItemManager manager = LevelItemManager.Instance;
        List<ItemInfo> items = manager.elementContainer.ToList();
        items[2].isDead = items[5].isDead = true;

        manager.removedIndex.Clear();
        manager.removedIndex.AddRange(new[] { 2, 5 });
        manager.RemoveUnusedItem();

        Assert.Equal(items.Where(i => !i.isDead), manager.elementContainer);
    }

    [Fact]
    public void RoyaleItemsComeBackThroughTheReviveQueue()
    {
        Play.Load("BattleRoyale");
        LevelItemManager manager = LevelItemManager.Instance;
        List<ItemInfo> items = manager.elementContainer.Where(i => i.reviveInRoyaleMode).Take(3).ToList();
        Vector3 start = items[0].transform.position;
        items[0].transform.position += new Vector3(0, -5, 0);

        items[0].Kill();
        items[1].Kill();
        Assert.False(items[0].gameObject.activeSelf);
        Assert.DoesNotContain(items[0], manager.elementContainer);
        items[2].Kill();

        Assert.True(items[0].gameObject.activeSelf);
        Assert.Contains(items[0], manager.elementContainer);
        Assert.Equal(start, items[0].transform.position);
        Assert.False(items[1].gameObject.activeSelf);

        // With a count of 1 an eaten item comes back at once.
        Play.Load("BattleRoyale");
        manager = LevelItemManager.Instance;
        manager.royaleReviveCount = 1;
        ItemInfo item = manager.elementContainer.First(i => i.reviveInRoyaleMode);
        item.Kill();
        Assert.True(item.gameObject.activeSelf);
        Assert.Contains(item, manager.elementContainer);
    }

    [Fact]
    public void HolesSwallowSmallerHolesTheMedalLeavesTheDeadLeaderAndRobotsRevive()
    {
        Play.Load("City");
        LevelItemManager manager = LevelItemManager.Instance;
        ScoreViewModel board = ScoreViewModel.Instance;
        PlayerController player = board.player;
        NormalRobot robot = manager.holesContainer.OfType<NormalRobot>().First();
        ItemInfo item = manager.elementContainer.First(i => i.GetItemLevel() == 1);
        item.score = 50;
        robot.transform.position = item.transform.position;
        Engine.Step(Play.Frame);
        Assert.Equal(2, robot.currentLevel);
        Assert.Same(robot.transform, manager.medal.transform.parent);

        robot.transform.position = player.transform.position;
        Engine.Step(Play.Frame);
        Assert.True(robot.IsDead);
        Assert.Equal(40, board.PlayerScore);
        Assert.Equal(new[] { 1, 2 }, new[] { board.GetRank(robot.playerName), board.GetRank(player.playerName) });
        Assert.Same(manager.transform, manager.medal.transform.parent);

        Play.Run(4.1f);
        Assert.False(robot.IsDead);
        Assert.Equal(1, robot.currentLevel);
        Assert.Equal(0.67f, robot.HoleSize, 4);
        Assert.Equal(8, manager.holesContainer.Count);
    }
    [Fact]
    public void ScoreIsBoundAndNotified()
    {
        Play.Load("City");
        InGameManager game = (InGameManager)BindingManager.Instance.GetSource("InGameManager");
        List<string> changed = new List<string>();
        game.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

        Engine.RunContextMenu(game, "AddTestA");
        Engine.RunContextMenu(game, "AddTestB");
        Assert.Equal(2, InGameManager.Instance.Score);
        Assert.Equal(new[] { "Score", "Score" }, changed);
    }

    [Fact]
    public void ItemDataRegistryLivesWithTheLevel()
    {
        Play.Load("City");
        Assert.All(LevelItemManager.Instance.elementContainer,
            item => Assert.Same(item, ItemsDataInfoGetter.Instance.itemsDataInfoDictionary[item.GetComponentInChildren<Collider>()]));
        Play.Load("MainMenu");
        Assert.Null(ItemsDataInfoGetter.Instance);
    }
}

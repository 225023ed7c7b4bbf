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
    public void HudShowsItsMenusAndTheRoundTimerEndsTheRound()
    {
        Play.Load("SoloMode");
        GameMenuViewModel menu = GameMenuViewModel.Instance;

        menu.AddEatCount();
        Assert.Equal(1, menu.EatCount);
        menu.ShowDeathMenu("Bob");
        Assert.Equal(MenuSwitch.DeathMenu, menu.MenuSwitcher);
        Assert.Equal("<color=red>Bob</color>吞食了你", menu.KillerName);
        Assert.False(menu.uiCamera.activeSelf);
        menu.UpdateDeathTime(3);
        Assert.True(menu.deathParticle.isPlaying);
        menu.deathParticle.Stop();
        menu.UpdateDeathTime(3);
        Assert.False(menu.deathParticle.isPlaying);
        menu.HideDeathMenu();
        Assert.Equal(MenuSwitch.None, menu.MenuSwitcher);
        Assert.True(menu.uiCamera.activeSelf);

        menu.ShowReadyMenu();
        menu.UpdateReadyTime(2);
        Assert.Equal(MenuSwitch.ReadyMenu, menu.MenuSwitcher);
        Assert.True(menu.readyParticle.isPlaying);
        menu.HideReadyMenu();
        Assert.False(menu.readyParticle.isPlaying);
        menu.ShowAlarmTimeMenu(10);
        Assert.Equal("10秒倒计时", menu.AlarmTime);
        Assert.Equal(MenuSwitch.AlarmMenu, menu.MenuSwitcher);
        menu.HideAlarmTimeMenu();
        Assert.False(menu.alarmParticle.isPlaying);
        menu.ShowWinnerEffect();
        Assert.Equal(MenuSwitch.WinnerEffect, menu.MenuSwitcher);

        Play.Run(1);
        Assert.Equal("00:59", menu.RoundTime);
        Play.Run(59);
        Assert.True(Play.Find<RoundTimer>().isGameOver);
        Assert.Equal("00:00", menu.RoundTime);
        Assert.Equal(MenuSwitch.GameOverMenu, menu.MenuSwitcher);
        Assert.Contains("level_failed", WBServiceProvider.Instance.openAds);
    }

    [Fact]
    public void RoyaleResultRanksRewardsAndDoublesOnce()
    {
        Play.Load("BattleRoyale");
        BattleRoyaleViewModel result = BattleRoyaleViewModel.Instance;
        PlayerMsg player = LocalServerService.Instance.player;
        bool flew = false;
        result.FlyTrigger.AddListener(value => flew = value);
        Assert.Equal(8, result.HoleCount);

        result.OnEnterRoyaleStatistic("", 1);
        Assert.Equal("<color=#00FF00>1</color>", result.RankInfo);
        Assert.Contains(result.KillInfo, BattleRoyaleViewModel.RankTopHint);
        Assert.Equal(100, result.GoldCount);
        Assert.Equal(120, result.ExpCount);
        Assert.Equal(100, RewardGetter.Instance.rankInfoRecord.rankCurrencyReward);
        Assert.Equal("RoyaleStatisticMenu", ScreenManagerEx.Instance.CurrentState);
        Assert.Equal(new[] { 100, 2, 20 }, new[] { player.Currency, player.Level, player.CurrentLevelExp });

        result.DoubleReward.Execute();
        result.DoubleReward.Execute();
        Assert.True(flew && result.DoubleRewardClaim);
        Assert.Equal(new[] { 200, 2, 140 }, new[] { player.Currency, player.Level, player.CurrentLevelExp });

        // Eight holes left: rank 8 has no row, so the gold and experience shown stay.
        result.OnEnterRoyaleStatistic("Bob");
        Assert.Equal("<color=#FFFFFF>8</color>", result.RankInfo);
        Assert.Equal("Bob", result.KillInfo);
        Assert.Equal(100, result.GoldCount);
        Assert.Equal(200, player.Currency);
    }

    [Fact]
    public void KillNoticeClosesAfterItsTimeAndAttackWeightGrows()
    {
        Play.Load("BattleRoyale");
        BattleRoyaleViewModel royale = BattleRoyaleViewModel.Instance;

        royale.ShowKillInfo("A", "B");
        Assert.Equal("A<color=white>吞食了</color>B", royale.BattleKillInfo);
        Play.Run(1.5f);
        royale.ShowKillInfo("C", "D");
        Play.Run(1);
        Assert.True(royale.EnableBattleKill);
        Play.Run(1.1f);
        Assert.False(royale.EnableBattleKill);

        royale.battleRoyaleTime = 8;
        Assert.Equal(Time.time / 8, royale.GetCurrentAttackWeight(), 4);
        Play.Run(5);
        Assert.Equal(1, royale.GetCurrentAttackWeight());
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
        Assert.Equal(new[] { 0.25f, 1f }, Play.Find<BlackHoleCreater>().enemySpawnConfig[0].enemyConfig.Select(c => c.propability));
    }

    [Fact]
    public void TornadoWavesStopAfterTheRound()
    {
        Play.Load("SoloMode");

        Play.Run(20.1f);
        List<Tornado> tornados = Engine.SceneObjects().Select(o => o.GetComponent<Tornado>()).Where(t => t != null).ToList();
        Assert.Equal(3, tornados.Count);
        Assert.All(tornados, t => Assert.InRange(t.startLevel, 1, 9));
        // The wave due as the round ends still comes; none after it.
        Play.Run(80);
        Assert.Equal(9, Engine.SceneObjects().Count(o => o.GetComponent<Tornado>() != null));
    }

    [Fact]
    public void ItemsDriveSoloProgressLowPolySwapAndPedestrianAnimators()
    {
        Play.Load("SoloMode");
        LevelItemManager manager = LevelItemManager.Instance;
        ItemInfo eaten = manager.elementContainer[1];
        RevivableItemInfo walker = manager.elementContainer.OfType<RevivableItemInfo>().First();

        eaten.Kill();
        Assert.Equal(1f / 43, SoloGameViewModel.Instance.Progress, 4);
        Assert.DoesNotContain(eaten, manager.elementContainer);
        manager.OnPlayerLevelChange(3);
        Assert.All(manager.elementContainer.Where(i => i.lowPolyLevel == 3),
            i => Assert.Equal("LowPoly", i.GetComponentInChildren<Renderer>().sharedMaterial.name));
        manager.OnPlayerLevelChange(10);
        Assert.False(walker.CurrentAnimator.enabled);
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
    }

    [Fact]
    public void MedalGoesToTheLeadingHoleAndBackToTheManager()
    {
        // The leader is named before any hole registers.
        Play.Load("Medal", () =>
        {
            Scenes.Level(false, false);
            LevelItemManager.Instance.UpdateTopHoleMedal("Tester");
        });
        LevelItemManager manager = LevelItemManager.Instance;
        PlayerController player = manager.holesContainer.Single(h => h.isPlayer);
        PlayerController robot = manager.holesContainer.First(h => !h.isPlayer);
        Assert.Same(player.transform, manager.medal.transform.parent);

        manager.UpdateTopHoleMedal(robot.playerName);
        Assert.Same(robot.transform, manager.medal.transform.parent);
        robot.ItemDie();
        Assert.Same(manager.transform, manager.medal.transform.parent);
        manager.UnregisterHole(robot);
        Assert.Equal(7, manager.holesContainer.Count);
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
        Assert.NotNull(ItemsDataInfoGetter.Instance.itemsDataInfoDictionary);
        Play.Load("MainMenu");
        Assert.Null(ItemsDataInfoGetter.Instance);
    }
}

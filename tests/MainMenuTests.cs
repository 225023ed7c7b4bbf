using System;
using System.Linq;
using Gravity;
using Gravity.ColorRoad;
using Gravity.Common.MessageBox;
using Gravity.DataBinding;
using Gravity.Platform.Android;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    PlayerMsg player;

    public MainMenuTests()
    {
        Play.Reset();
        player = LocalServerService.Instance.player;
    }

    MainMenuViewModel Open()
    {
        Play.Load("MainMenu");
        return (MainMenuViewModel)BindingManager.Instance.GetSource(MainMenuViewModel.BindName);
    }

    [Fact]
    public void OpeningShowsScenesLevelRandomNameFlagsAdAndBanner()
    {
        player.Username = null;
        player.FlagName = "Flag_JP";
        MainMenuViewModel menu = Open();

        Assert.Equal(new[] { "City", "SoloMode", "BattleRoyale" }, menu.GameSceneList.Select(s => s.SceneName));
        Assert.Equal("ICON_dengji_01", menu.PlayerIcon);
        Assert.Equal(LevelState.OneStar, menu.CurrentLevelState);
        Assert.Equal(0, menu.ExpProgress);
        Assert.Contains(menu.PlayerName, GameDataSet.Instance.nameDataList);
        Assert.Equal(menu.PlayerName, player.Username);
        Assert.Equal(new[] { "Flag_JP" }, menu.FlagItemList.Where(f => f.Selected).Select(f => f.IconName));
        Assert.Equal(Scenes.Flags.Length, menu.FlagItemList.Count);
        Assert.Equal(MainMenuViewModel.AdState.Valid, menu.CurrentAdState);
        Assert.Contains("banner", WBServiceProvider.Instance.openAds);
    }

    [Theory]
    [InlineData(5, 150, 0.3f, "ICON_dengji_02", LevelState.TwoStar)]
    [InlineData(6, 0, 0, "ICON_dengji_02", LevelState.ThreeStar)]
    [InlineData(13, 650, 0.5f, "ICON_dengji_05", LevelState.OneStar)]
    public void LevelWalkGivesProgressStarAndTier(int level, int exp, float progress, string icon, LevelState stars)
    {
        player.Level = level;
        player.CurrentLevelExp = exp;
        MainMenuViewModel menu = Open();

        Assert.Equal(progress, menu.ExpProgress, 3);
        Assert.Equal(icon, menu.PlayerIcon);
        Assert.Equal(stars, menu.CurrentLevelState);
    }

    [Fact]
    public void NameTakesOneToFiveCharactersAndTellsTheServer()
    {
        MainMenuViewModel menu = Open();

        menu.PlayerName = "";
        menu.PlayerName = "Abcdef";
        Assert.Equal("Tester", menu.PlayerName);
        menu.PlayerName = "小明";
        Assert.Equal("小明", player.Username);

        menu.RandomNameButton.Execute();
        Assert.Contains(player.Username, GameDataSet.Instance.nameDataList);
        Assert.Equal(menu.PlayerName, player.Username);
    }

    [Theory]
    [InlineData("City", "StartGame", LevelMode.Normal)]
    [InlineData("SoloMode", "StartSoloGame", LevelMode.Solo)]
    [InlineData("BattleRoyale", "StartBattleRoyale", LevelMode.BattleRoyale)]
    public void ModeButtonsLoadTheirLevel(string scene, string analyticsEvent, LevelMode mode)
    {
        MainMenuViewModel menu = Open();
        ICommand button = scene == "City" ? menu.EnterGame : scene == "SoloMode" ? menu.EnterSoloGame : menu.EnterBattleGame;

        button.Execute();
        Assert.DoesNotContain("banner", WBServiceProvider.Instance.openAds);
        Assert.Equal(analyticsEvent, AnalyticsManager.Instance.sentEvents.Last());
        Engine.Step(Play.Frame);

        Assert.Equal(mode, LevelItemManager.Instance.LevelMode);
        Assert.Null(BindingManager.Instance.GetSource(MainMenuViewModel.BindName));
    }

    [Fact]
    public void PanelsOpenAndClose()
    {
        MainMenuViewModel menu = Open();

        menu.OnClickSetting.Execute();
        Assert.Contains("SettingMessageBox", ScreenManagerEx.Instance.openPanels);
        menu.OnClickElse.Execute();
        Assert.DoesNotContain("SettingMessageBox", ScreenManagerEx.Instance.openPanels);
        menu.OnClickSetting.Execute();
        menu.OnCloseSetting.Execute();
        Assert.DoesNotContain("SettingMessageBox", ScreenManagerEx.Instance.openPanels);

        menu.EnterAssetsPanel.Execute();
        Assert.Equal("GameAssetsMenu", ScreenManagerEx.Instance.CurrentState);
        ScreenManagerEx.Instance.PushState("MainMenu");
        menu.EnterAvatarPanel.Execute();
        Assert.Equal("SkinMenu", ScreenManagerEx.Instance.CurrentState);
        // Leaving the main menu state closes the banner.
        Assert.DoesNotContain("banner", WBServiceProvider.Instance.openAds);
    }

    [Fact]
    public void ChoosingAFlagSelectsItAloneAndTellsTheServer()
    {
        MainMenuViewModel menu = Open();

        menu.EnterFlagPanel.Execute();
        Assert.True(menu.OpenFlagWindow);
        menu.FlagItemList[1].SelectCommand.Execute();
        menu.FlagItemList[3].SelectCommand.Execute();

        Assert.Equal(new[] { false, false, false, true, false }, menu.FlagItemList.Select(f => f.Selected));
        Assert.Equal("Flag_KR", menu.CurrentFlagIcon);
        Assert.Equal("Flag_KR", player.FlagName);
        menu.EnterFlagPanel.Execute();
        Assert.False(menu.OpenFlagWindow);
    }

    [Fact]
    public void RewardAdClaimsThenCountsDownFiveMinutes()
    {
        MainMenuViewModel menu = Open();
        int kpi = LocalServerService.Instance.objectiveManager.counts.ContainsKey(KPIType.ViewRewardVideo)
            ? LocalServerService.Instance.objectiveManager.counts[KPIType.ViewRewardVideo] : 0;

        menu.ViewAd.Execute();
        Assert.Equal(20, player.Currency);
        Assert.Equal(kpi + 1, LocalServerService.Instance.objectiveManager.counts[KPIType.ViewRewardVideo]);
        Assert.Equal(MainMenuViewModel.AdState.CountDown, menu.CurrentAdState);
        Assert.Equal("05:00", menu.AdRemainTime);

        Play.Run(0.5f);
        float progress = menu.AdProgress;
        Play.Run(0.6f);
        Assert.True(menu.AdProgress < progress && progress < 1);
        menu.ViewAd.Execute();
        Assert.Equal(20, player.Currency);

        Assert.Equal("04:58", menu.AdRemainTime);
        Play.Run(298);
        Assert.Equal(MainMenuViewModel.AdState.CountDown, menu.CurrentAdState);
        Play.Run(3);
        Assert.Equal(MainMenuViewModel.AdState.Valid, menu.CurrentAdState);
    }

    [Fact]
    public void AdStateOnOpeningFollowsTheLastRewardAndTheNetwork()
    {
        player.LastRewardTime = TimeUtility.Now().AddSeconds(-119.5);
        MainMenuViewModel menu = Open();
        Assert.Equal(MainMenuViewModel.AdState.CountDown, menu.CurrentAdState);
        Assert.Equal("03:00", menu.AdRemainTime);
        Assert.Equal(0.6f, menu.AdProgress, 2);

        Play.Reset();
        AdvertisementManager.Instance.rewardVideoAvailable = false;
        menu = Open();
        Assert.Equal(MainMenuViewModel.AdState.Invalid, menu.CurrentAdState);
        menu.ViewAd.Execute();
        Assert.Equal(0, LocalServerService.Instance.player.Currency);

        // A video that can't be shown leaves the button for a later try.
        Play.Reset();
        menu = Open();
        AdvertisementManager.Instance.rewardVideoAvailable = false;
        menu.ViewAd.Execute();
        Assert.Equal(MainMenuViewModel.AdState.Valid, menu.CurrentAdState);
        AdvertisementManager.Instance.rewardVideoAvailable = true;
        menu.ViewAd.Execute();
        Assert.Equal(20, LocalServerService.Instance.player.Currency);
    }

    [Fact]
    public void BackKeyAsksToExitAndYesQuits()
    {
        Open();

        Engine.ReleaseKey(KeyCode.Escape);
        Engine.Step(Play.Frame);
        Assert.Contains("exit", WBServiceProvider.Instance.openAds);
        Assert.Equal("ExitMessagebox", MessageBoxManager.Instance.CurrentMessagebox);
        MessageBoxManager.Instance.CloseCurrentMessagebox(false);
        Assert.False(Application.quitRequested);

        Engine.ReleaseKey(KeyCode.Escape);
        Engine.Step(Play.Frame);
        MessageBoxManager.Instance.CloseCurrentMessagebox(true);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void RankRewardPlaysGoldThenEasesExperienceAndPlaysItOnce()
    {
        player.CurrentLevelExp = 50;
        RewardGetter.Instance.SetRankRewardInfo(1, 40, 30);
        MainMenuViewModel menu = Open();
        ParticleController particles = ParticleController.Instance;

        Assert.True(particles.goldFx.isPlaying);
        Assert.False(particles.expFx.isPlaying);
        Assert.True(menu.ExpProgress < 0.2f);

        Play.Run(3);
        Assert.True(particles.expFx.isPlaying);
        Assert.InRange(menu.ExpProgress, 0.49f, 0.5f);
        particles.expFx.Stop();
        Play.Run(1);
        Assert.False(particles.expFx.isPlaying);

        Play.Load("City");
        menu = Open();
        particles = ParticleController.Instance;
        Play.Run(1);
        Assert.False(particles.goldFx.isPlaying);
        Assert.False(particles.expFx.isPlaying);
        Assert.Equal(0.5f, menu.ExpProgress);
    }
}

using System;
using System.Linq;
using Gravity.ColorRoad;
using Gravity.DataBinding;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays the engine's part. Loads the main menu, prints what it binds, clicks the button
/// of the mode named by the argument (City, SoloMode or BattleRoyale; BattleRoyale by default) and
/// runs that level past the end of its round, steering the player's hole as a player would and
/// printing the round once a game second.
/// </summary>
public static class Program
{
    const float Frame = 1 / 30f;

    public static void Main(string[] args)
    {
        string mode = args.Length > 0 ? args[0] : "BattleRoyale";
        // A fixed seed, as in the tests, so that every run plays the same round.
        UnityEngine.Random.InitState(7);
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        for (int i = 0; i < 3; i++)
            Engine.Step(Frame);

        MainMenuViewModel menu = (MainMenuViewModel)BindingManager.Instance.GetSource(MainMenuViewModel.BindName);
        Console.WriteLine("== MainMenu");
        Console.WriteLine("name {0}, icon {1} {2}, progress {3:F2} ({4}/{5})", menu.PlayerName, menu.PlayerIcon,
            menu.CurrentLevelState, menu.ExpProgress, menu.CurrentExp, menu.NextLevelExp);
        Console.WriteLine("scenes: " + string.Join(", ", menu.GameSceneList.Select(s => s.SceneName)));
        Console.WriteLine("flags: " + string.Join(", ", menu.FlagItemList.Select(f => f.IconName + (f.Selected ? "*" : ""))));
        Console.WriteLine("ad: {0} {1}", menu.CurrentAdState, menu.AdRemainTime);

        ICommand button = mode == "City" ? menu.EnterGame : mode == "SoloMode" ? menu.EnterSoloGame : menu.EnterBattleGame;
        button.Execute();
        Engine.Step(Frame);
        Console.WriteLine("== " + mode);

        RoundTimer timer = (RoundTimer)UnityEngine.Object.FindObjectOfType(typeof(RoundTimer));
        LevelItemManager level = LevelItemManager.Instance;
        bool statisticShown = false;
        for (int frame = 1; frame <= (timer.roundTime + timer.readyTime + 3) / Frame; frame++)
        {
            Steer(ScoreViewModel.Instance.player, !timer.isGameOver);
            Engine.Step(Frame);
            if (frame % 30 != 0) continue;
            GameMenuViewModel hud = GameMenuViewModel.Instance;
            Console.WriteLine("round {0}, menu {1}, eaten {2}, items left {3}{4}", hud.RoundTime, hud.MenuSwitcher,
                hud.EatCount, level.elementContainer.Count,
                level.LevelMode == LevelMode.Solo ? string.Format(", progress {0:F2}", SoloGameViewModel.Instance.Progress) : "");
            foreach (PlayerController hole in level.holesContainer)
            {
                Console.WriteLine("  {0} level {1}, score {2}{3}", hole.playerName, hole.currentLevel, hole.score,
                    hole.isDead ? " dead" : "");
            }
            if (level.LevelMode != LevelMode.BattleRoyale) continue;
            BattleRoyaleViewModel royale = BattleRoyaleViewModel.Instance;
            if (royale.EnableBattleKill)
                Console.WriteLine("  kill: " + royale.BattleKillInfo);
            if (!statisticShown && ScreenManagerEx.Instance.CurrentState == "RoyaleStatisticMenu")
            {
                statisticShown = true;
                Console.WriteLine("  rank {0}, gold {1}, exp {2}, {3}", royale.Rank, royale.GoldCount, royale.ExpCount, royale.KillInfo);
            }
        }
    }

    /// <summary>
    /// Holds the axes towards the nearest item the player's hole can swallow, as a player would,
    /// and lets them go when the round is over.
    /// </summary>
    static void Steer(PlayerController player, bool playing)
    {
        Vector3 position = player.transform.position;
        ItemInfo nearest = LevelItemManager.Instance.elementContainer
            .Where(item => playing && item.GetItemLevel() <= player.currentLevel && item.transform.position.y > -0.1f)
            .OrderBy(item => (item.transform.position - position).sqrMagnitude).FirstOrDefault();
        Vector3 way = nearest == null ? Vector3.zero : nearest.transform.position - position;
        Engine.SetAxis("Horizontal", Mathf.Clamp(way.x, -1, 1));
        Engine.SetAxis("Vertical", Mathf.Clamp(way.z, -1, 1));
    }
}

using System;
using System.Linq;
using Gravity.DataBinding;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays the engine's part. Loads the main menu, prints what it binds, clicks the button
/// of the mode named by the argument (City, SoloMode or BattleRoyale; BattleRoyale by default) and
/// runs that level past the end of its round, printing the holes once a game second.
/// </summary>
public static class Program
{
    const float Frame = 1 / 30f;

    public static void Main(string[] args)
    {
        string mode = args.Length > 0 ? args[0] : "BattleRoyale";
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
        for (int frame = 1; frame <= (timer.roundTime + 3) / Frame; frame++)
        {
            Engine.Step(Frame);
            if (frame % 30 != 0) continue;
            Console.WriteLine("round {0}, menu {1}, items left {2}", GameMenuViewModel.Instance.RoundTime,
                GameMenuViewModel.Instance.MenuSwitcher, LevelItemManager.Instance.elementContainer.Count);
            foreach (PlayerController hole in LevelItemManager.Instance.holesContainer)
            {
                Console.WriteLine("  {0} level {1} at {2}{3}", hole.playerName, hole.currentLevel,
                    hole.transform.position, hole.isDead ? " dead" : "");
            }
        }
    }
}

// Small working replacements for the maker's screen and scene framework (Gravity.ColorRoad):
// screen states with their enter and leave events, panels, and scene loading over the engine
// stand-in's SceneManager.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Gravity.ColorRoad
{
    public class ScreenManagerEx
    {
        public static readonly ScreenManagerEx Instance = new ScreenManagerEx();

        readonly Dictionary<string, Action> enterEvents = new Dictionary<string, Action>();
        readonly Dictionary<string, Action> leaveEvents = new Dictionary<string, Action>();

        public readonly HashSet<string> openPanels = new HashSet<string>();

        public string CurrentState { get; private set; }

        /// <summary>
        /// Leaves the current state and enters the new one.
        /// </summary>
        public void PushState(string name)
        {
            Fire(leaveEvents, CurrentState);
            CurrentState = name;
            Fire(enterEvents, name);
        }

        public void OpenPanel(string name)
        {
            openPanels.Add(name);
        }

        public void ClosePanel(string name)
        {
            openPanels.Remove(name);
        }

        /// <summary>
        /// A state keeps one pair of handlers: a later registration replaces the earlier.
        /// </summary>
        public void RegisterStateEvent(string state, Action onEnter, Action onLeave)
        {
            enterEvents[state] = onEnter;
            leaveEvents[state] = onLeave;
        }

        static void Fire(Dictionary<string, Action> events, string state)
        {
            Action handler;
            if (state != null && events.TryGetValue(state, out handler) && handler != null) handler();
        }
    }

    public static class SceneLoaderManager
    {
        public static void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
        }
    }

    /// <summary>
    /// The first scene replaces the current one; the rest are added to it.
    /// </summary>
    public static class LevelLoaderManager
    {
        public static void LoadScene(string[] names)
        {
            SceneManager.LoadScene(names[0]);
            for (int i = 1; i < names.Length; i++)
                SceneManager.LoadScene(names[i], LoadSceneMode.Additive);
        }
    }

    public class ObjectPool
    {
    }

    public class ElementSpawnManager
    {
    }
}

// Small working replacements for the maker's common framework: message boxes
// (Gravity.Common.MessageBox), the clock (Gravity.TimeUtility: the program's start plus the engine
// stand-in's real time, so it follows the stepped frames) and the file system namespace that two
// menus import without calling anything from it (Gravity.FileSystem).
using System;

namespace Gravity
{
    public static class TimeUtility
    {
        static readonly DateTime started = DateTime.Now;

        public static DateTime Now()
        {
            return started.AddSeconds(UnityEngine.Time.realtimeSinceStartup);
        }
    }
}

namespace Gravity.FileSystem
{
}

namespace Gravity.Common.MessageBox
{
    public enum MessageBoxResult
    {
        Yes,
        No,
    }

    /// <summary>
    /// Shows one box at a time by name; closing it answers the box's callback.
    /// </summary>
    public class MessageBoxManager
    {
        public class MessageBoxArgs
        {
            public Action<MessageBoxResult> resultCallback;
        }

        public static readonly MessageBoxManager Instance = new MessageBoxManager();

        MessageBoxArgs currentArgs;

        public string CurrentMessagebox { get; private set; }

        public void Open(string name, MessageBoxArgs args)
        {
            CurrentMessagebox = name;
            currentArgs = args;
        }

        public void CloseCurrentMessagebox(bool yes)
        {
            MessageBoxArgs args = currentArgs;
            CurrentMessagebox = null;
            currentArgs = null;
            if (args != null && args.resultCallback != null)
                args.resultCallback(yes ? MessageBoxResult.Yes : MessageBoxResult.No);
        }
    }
}

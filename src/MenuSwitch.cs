/// <summary>
/// The overlay the in-game menu shows, or None when it shows nothing.
/// </summary>
public enum MenuSwitch
{
    None,
    DeathMenu,
    ReadyMenu,
    AlarmMenu,
    GameOverMenu,
    WinnerEffect,
}

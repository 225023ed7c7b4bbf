/// <summary>
/// Keys that GameDataSet uses to look up each advertisement entry.
/// </summary>
public enum AdCategory
{
    Reward,
    PauseGame,
    ChangeFlag,
    ExitGame,
    MainMenuBanner,
    BackGame,
    LevelFailed,
    LevelComplete,
    Revive,
}

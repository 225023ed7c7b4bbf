/// <summary>
/// Scene table row; GameSceneItemModel copies its name into the main menu's list.
/// </summary>
public class GameSceneData
{
    public string SceneName;
}

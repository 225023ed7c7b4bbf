using Gravity.DataBinding;

/// <summary>
/// Row model for one scene in the main menu's scene list.
/// </summary>
public class GameSceneItemModel : BindableObject
{
    public GameSceneItemModel(GameSceneData data)
    {
        SceneName = data.SceneName;
    }

    public string SceneName { get; private set; }
}

/// <summary>
/// Avatar table row; InGameAssetName picks a prefab under BlackHoles/BlackHole/.
/// </summary>
public class AvatarData
{
    public string InGameAssetName;
}

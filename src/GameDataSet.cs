/*
 * Loads the game's tables from a JSON text asset into this object's public fields the first time
 * Instance is read, and serves lookups by id, level or ad category.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's data tables, read from Resources/GameData.json on first use; Init reads them again.
/// </summary>
public class GameDataSet
{
    private static GameDataSet instance;

    public static GameDataSet Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameDataSet();
                instance.Init();
            }
            return instance;
        }
    }

    //机器人和随机玩家的名字，最多5个字
    public List<string> nameDataList;
    public Dictionary<int, AvatarData> avatarDataDictionary;
    public Dictionary<int, HoleData> holeDataDictionary;
    public Dictionary<int, PlayerLevelData> playerLevelDataDictionary;
    public Dictionary<int, GameSceneData> gameSceneDataDictionary;
    public Dictionary<int, GameRewardData> royaleRewardDataDictionary;
    public Dictionary<AdCategory, AdvertisementItem> advertisementDataDictionary;

    public void Init()
    {
        TextAsset data = Resources.Load<TextAsset>("GameData");
        // With Replace, each read builds new lists and dictionaries, so calling Init again swaps
        // in fresh tables instead of adding to the old ones.
        JsonConvert.PopulateObject(data.text, this, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
    }

    /// <summary>
    /// Each lookup uses the dictionary indexer, so a missing key throws KeyNotFoundException.
    /// </summary>
    public AvatarData GetAvatarData(int id)
    {
        return avatarDataDictionary[id];
    }

    public HoleData GetHoleData(int level)
    {
        return holeDataDictionary[level];
    }

    public AdvertisementItem GetAdvertisementItemData(AdCategory category)
    {
        return advertisementDataDictionary[category];
    }
}

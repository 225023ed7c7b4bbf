using System.Collections.Generic;
using Gravity.ColorRoad;

/// <summary>
/// The player's profile, read from the server's player record.
/// </summary>
public class PlayerCharacter
{
    private static PlayerCharacter instance;

    public static PlayerCharacter Instance
    {
        get
        {
            if (instance == null)
                instance = new PlayerCharacter();
            return instance;
        }
    }

    public PlayerMsg PlayerMsg
    {
        get { return ClientService.Instance.ServerService.player; }
    }

    public string PlayerName
    {
        get { return PlayerMsg.Username; }
    }

    public int CurrentAvatar
    {
        get { return PlayerMsg.AvatarId; }
    }

    public int Level
    {
        get { return PlayerMsg.Level; }
    }

    /// <summary>
    /// The experience the current level needs.
    /// </summary>
    public float NextLevelExp
    {
        get { return GameDataSet.Instance.playerLevelDataDictionary[Level].Experience; }
    }

    /// <summary>
    /// The requirements of every level passed, plus the experience of the current one.
    /// </summary>
    public int TotalExp
    {
        get
        {
            int total = PlayerMsg.CurrentLevelExp;
            foreach (KeyValuePair<int, PlayerLevelData> info in GameDataSet.Instance.playerLevelDataDictionary)
            {
                if (info.Key < Level)
                    total += info.Value.Experience;
            }
            return total;
        }
    }

    public string GetRandomName()
    {
        List<string> names = GameDataSet.Instance.nameDataList;
        return names[UnityEngine.Random.Range(0, names.Count)];
    }
}

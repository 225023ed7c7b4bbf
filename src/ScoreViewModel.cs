using System.Collections.Generic;
using System.Linq;
using Gravity.DataBinding;
using UnityEngine;

/// <summary>
/// View model for the score board, registered with the binding manager under "ScoreViewModel": one
/// row per hole, and the player's own line.
/// </summary>
public class ScoreViewModel : BindableMonoBehaviour
{
    const string BindName = "ScoreViewModel";

    /// <summary>
    /// 计分板的一行
    /// </summary>
    public class BlackHoleInfo : BindableObject
    {
        public string Name { get; set; }
        public int Level { get; set; }
        public int Score { get; set; }
        public int Rank { get; set; }
    }

    public PlayerController player;

    string playerName;
    int playerLevel;
    int playerScore;
    ObservableList<BlackHoleInfo> blackHoleList = new ObservableList<BlackHoleInfo>();

    public string PlayerName
    {
        get { return playerName; }
        set { SetProperty(ref playerName, value, "PlayerName"); }
    }

    public int PlayerLevel
    {
        get { return playerLevel; }
        set { SetProperty(ref playerLevel, value, "PlayerLevel"); }
    }

    public int PlayerScore
    {
        get { return playerScore; }
        set { SetProperty(ref playerScore, value, "PlayerScore"); }
    }

    public ObservableList<BlackHoleInfo> BlackHoleList
    {
        get { return blackHoleList; }
    }

    static ScoreViewModel instance;
    public static ScoreViewModel Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(ScoreViewModel)) as ScoreViewModel;
                if (!instance)
                    Debug.Log("Can not find ScoreViewModel instance");
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void OnDisable()
    {
        instance = null;
    }

    void Start()
    {
        BindingManager.Instance.AddSource(this, BindName);
    }

    void OnDestroy()
    {
        BindingManager.Instance.RemoveSource(this);
    }

    public void AddBlackHoleInfo(string name, int level, int score, int rank)
    {
        blackHoleList.Add(new BlackHoleInfo { Name = name, Level = level, Score = score, Rank = rank });
    }

    public void SetPlayerInfo(string name, int level, int score)
    {
        PlayerName = name;
        PlayerLevel = level;
        PlayerScore = score;
    }

    /// <summary>
    /// Updates the hole's row, ranks the rows by score (rank 1 the highest), the player's own line
    /// too, and gives the medal to the rank-1 hole.
    /// </summary>
    public void UpdateBlackHoleInfo(string name, int level, int score)
    {
        BlackHoleInfo info = FindRow(name);
        info.Level = level;
        info.Score = score;

        List<BlackHoleInfo> ranked = blackHoleList.OrderByDescending(row => row.Score).ToList();
        for (int i = 0; i < ranked.Count; i++)
        {
            ranked[i].Rank = i + 1;
        }

        if (player != null && name == player.playerName)
        {
            SetPlayerInfo(name, level, score);
        }

        LevelItemManager.Instance.UpdateTopHoleMedal(ranked[0].Name);
    }

    /// <summary>
    /// A hole that leaves the battle royale for good leaves the board too.
    /// </summary>
    public void RemoveBlackHoleInfo(string name)
    {
        blackHoleList.Remove(FindRow(name));
    }

    public int GetRank(string name)
    {
        return FindRow(name).Rank;
    }

    BlackHoleInfo FindRow(string name)
    {
        return blackHoleList.First(row => row.Name == name);
    }
}

// Plain stand-in for the game server (Gravity.ColorRoad): it keeps one player record in memory,
// created for a new player, and answers the game's requests about it. Nothing leaves this machine.
using System;
using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    public enum InventoryResult
    {
        Success,
    }

    public enum KPIType
    {
        ViewRewardVideo,
    }

    /// <summary>
    /// The server's record of the player: a new player has no name, level 1, no experience, the
    /// first avatar, no flag, and a last reward long ago.
    /// </summary>
    public class PlayerMsg
    {
        public string Username;
        public int Level = 1;
        public int CurrentLevelExp;
        public int Currency;
        public int AvatarId = 1;
        public string FlagName;
        public DateTime LastRewardTime = DateTime.MinValue;
    }

    public class ObjectiveManager
    {
        public readonly Dictionary<KPIType, int> counts = new Dictionary<KPIType, int>();

        public void PostEvent(KPIType type, int count)
        {
            int current;
            counts.TryGetValue(type, out current);
            counts[type] = current + count;
        }
    }

    public class LocalServerService
    {
        public static readonly LocalServerService Instance = new LocalServerService();

        public readonly ObjectiveManager objectiveManager = new ObjectiveManager();

        public PlayerMsg player = new PlayerMsg();

        public void SetUsername(string name)
        {
            player.Username = name;
        }

        public void ChangePlayerFlag(string flagName)
        {
            player.FlagName = flagName;
        }

        public void ClaimNormalReward(int amount)
        {
            player.Currency += amount;
            player.LastRewardTime = TimeUtility.Now();
            ClientService.Instance.ReplyClaimNormalReward(amount, InventoryResult.Success);
        }

        /// <summary>
        /// Grants the rank's reward from the table, levelling the player up through the level
        /// table; a rank without a row grants nothing.
        /// </summary>
        public void BattleRoyaleStatistic(int rank)
        {
            GameRewardData reward;
            if (!GameDataSet.Instance.royaleRewardDataDictionary.TryGetValue(rank, out reward)) return;
            player.Currency += reward.CurrencyReward;
            player.CurrentLevelExp += reward.ExperienceReward;
            Dictionary<int, PlayerLevelData> levels = GameDataSet.Instance.playerLevelDataDictionary;
            while (levels.ContainsKey(player.Level + 1) && player.CurrentLevelExp >= levels[player.Level].Experience)
            {
                player.CurrentLevelExp -= levels[player.Level].Experience;
                player.Level++;
            }
        }
    }

    public class ClientService
    {
        public static readonly ClientService Instance = new ClientService();

        public event Action<int, InventoryResult> ReplyClaimNormalRewardEvent;

        public LocalServerService ServerService { get { return LocalServerService.Instance; } }

        internal void ReplyClaimNormalReward(int amount, InventoryResult result)
        {
            if (ReplyClaimNormalRewardEvent != null) ReplyClaimNormalRewardEvent(amount, result);
        }
    }
}

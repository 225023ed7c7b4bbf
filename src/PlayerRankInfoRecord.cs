/// <summary>
/// A mode's rank result with its experience and currency rewards.
/// </summary>
public class PlayerRankInfoRecord
{
    public int mode;
    public int rankExpReward;
    public int rankCurrencyReward;
}

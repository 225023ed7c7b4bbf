/// <summary>
/// Keeps the reward of the last ranked round for the main menu; null before any.
/// </summary>
public class RewardGetter
{
    private static RewardGetter instance;

    public static RewardGetter Instance
    {
        get
        {
            if (instance == null)
                instance = new RewardGetter();
            return instance;
        }
    }

    public PlayerRankInfoRecord rankInfoRecord;

    public void SetRankRewardInfo(int mode, int exp, int currency)
    {
        rankInfoRecord = new PlayerRankInfoRecord();
        rankInfoRecord.mode = mode;
        rankInfoRecord.rankExpReward = exp;
        rankInfoRecord.rankCurrencyReward = currency;
    }
}

/// <summary>
/// Keeps the reward of the last ranked round for the next main menu, which drops it when it closes;
/// null when there is none to show.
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

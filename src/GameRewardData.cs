/// <summary>
/// Currency and experience rewards, held in GameDataSet's battle royale reward table.
/// </summary>
public class GameRewardData
{
    public int CurrencyReward;
    public int ExperienceReward;
}

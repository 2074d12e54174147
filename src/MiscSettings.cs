/// <summary>
/// Holds four integer settings: the Facebook share reward, the cost of writing a question, and the
/// special offer threshold and coin amount. The parameterless constructor leaves them all at zero.
/// </summary>
public class MiscSettings
{
    public MiscSettings()
    {
    }

    /// <summary>
    /// Arguments are copied in order; ShareOnFacebookQuest takes RewardFacebookShare from instances
    /// passed in settings-change events.
    /// </summary>
    public MiscSettings(int default_rewardFacebookShare, int default_costWriteQuestion, int default_specialOfferThreshold, int default_offerCoinAmount)
    {
        RewardFacebookShare = default_rewardFacebookShare;
        CostWriteQuestion = default_costWriteQuestion;
        SpecialOfferThreshold = default_specialOfferThreshold;
        SpecialOfferCoinAmount = default_offerCoinAmount;
    }

    public int RewardFacebookShare
    {
        get;
        set;
    }

    public int CostWriteQuestion
    {
        get;
        set;
    }

    public int SpecialOfferThreshold
    {
        get;
        set;
    }

    public int SpecialOfferCoinAmount
    {
        get;
        set;
    }
}

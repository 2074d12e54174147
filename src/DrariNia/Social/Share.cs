/*
 * Social share event with the reward as its value, then 'Total' or the Yes/No answer, then the
 * network.
 */
namespace DrariNia.Social
{
    public class Share : ACEGAEvent
    {
		public Share(Network type, int rewardAmount)
		{
			SetHierarchy(rewardAmount, "Total", type);
		}

		public Share(Network type, bool answer, int rewardAmount)
		{
			SetHierarchy(rewardAmount, answer ? "Yes" : "No", type);
		}
    }
}

/*
 * Social connect event with the reward amount as its value and the network type as its only level.
 */
namespace DrariNia.Social
{
    public class Connect : ACEGAEvent
    {
		public Connect(Network type, int rewardAmount)
		{
			SetHierarchy(rewardAmount, type);
		}
    }
}

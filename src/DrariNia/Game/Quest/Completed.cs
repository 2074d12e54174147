/*
 * Quest completion event with the reward amount, the quest's runtime class name and an optional
 * extra parameter.
 */
namespace DrariNia.Game.Quest
{
    public class Completed : ACEGAEvent
    {
		public Completed(global::Quest quest, string extraParam = null)
		{
			SetHierarchy(quest.RewardAmount, quest.GetType().Name, extraParam);
		}
    }
}

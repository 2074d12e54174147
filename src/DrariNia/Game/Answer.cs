/*
 * Builds events whose hierarchy names the mode and either Total or, per answer, First or Second.
 */
namespace DrariNia.Game
{
	public class Answer : ACEGAEvent
	{
		public Answer(Question question, BuyableMode mode)
		{
			SetHierarchy(null, "Total", mode.Name);
		}

		public Answer(Question question, BuyableMode mode, bool answer)
		{
			SetHierarchy(null, answer ? "First" : "Second", mode.Name);
		}
	}
}

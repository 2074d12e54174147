/*
 * Vote analytics events with no value that end in the mode name, under either 'Total' or the vote
 * direction.
 */
namespace DrariNia.Game
{
    public class Vote : ACEGAEvent
    {
	    public Vote(Question question, BuyableMode mode)
	    {
		    SetHierarchy(null, "Total", mode.Name);
	    }

		public Vote(Question question, BuyableMode mode, QuestionAnswerAndVote.VoteType vote)
		{
		    // UpVote maps to 'Up', DownVote maps to 'Down', and any other vote type maps to
		    // 'None'.
		    SetHierarchy(null, vote == QuestionAnswerAndVote.VoteType.UpVote ? "Up" : vote == QuestionAnswerAndVote.VoteType.DownVote ? "Down" : "None", mode.Name);
		}
    }
}

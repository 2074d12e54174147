/// <summary>
/// Records one answer and vote for a question in a given language, keeping only the question's Id,
/// so the question passed in must be non-null. Vote is a settable int; VoteType names None, UpVote
/// and DownVote.
/// </summary>
public class QuestionAnswerAndVote
{
    public QuestionAnswerAndVote(string languageId, Question question, bool answer, int voteType)
    {
        LanguageId = languageId;
        QuestionId = question.Id;
        Answer = answer;
        Vote = voteType;
    }

    public string LanguageId
    {
        get;
        private set;
    }

    public string QuestionId
    {
        get;
        private set;
    }

    public bool Answer
    {
        get;
        private set;
    }

    public int Vote
    {
        get;
        set;
    }

    public enum VoteType
    {
        None,
        UpVote,
        DownVote
    }
}

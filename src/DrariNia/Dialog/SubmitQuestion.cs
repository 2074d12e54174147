/*
 * Analytics event for a question submission, with price as the value and 'Total' or Yes/No above
 * 'case_N'; case 3 gives 'case_3'.
 */
namespace DrariNia.Dialog
{
    public class SubmitQuestion : ACEGAEvent
    {
		public SubmitQuestion(int submitCase, int price)
		{
			SetHierarchy(price, "Total", "case_" + submitCase);
		}

		public SubmitQuestion(bool answer, int submitCase, int price)
		{
			SetHierarchy(price, answer ? "Yes" : "No", "case_" + submitCase);
		}
    }
}

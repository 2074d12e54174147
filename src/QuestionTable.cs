/*
 * Shows LocalDB's user questions as a single-column list rebuilt from a copied snapshot on each
 * change. Clicking a row opens its stats dialog and posts an analytics event.
 */
using ACE.UI;
using System.Collections.Generic;
using UnityEngine;

public class QuestionTable : ACEUITable<QuestionTableItem>
{
    private List<Question> m_Questions = new List<Question>();

	#region ACEMonoBehaviour

	protected override void Start()
	{
		base.Start();

		ACEMonoSingleton<LocalDB>.Instance.UserQuestions.onListChanged += OnUserQuestionsChanged;
		
		// call musn't happened if initialize order is different to expectation.
		OnUserQuestionsChanged(ACEMonoSingleton<LocalDB>.Instance.UserQuestions);
    }

	private void OnDestroy()
	{
		ACEMonoSingleton<LocalDB>.Instance.UserQuestions.onListChanged -= OnUserQuestionsChanged;
	}
	#endregion

    /// <summary>
    /// Public, so it can be called from outside as well as from the list event. It copies the list
    /// before Reload so indexing stays stable.
    /// </summary>
    public void OnUserQuestionsChanged(List<Question> questions)
    {
        m_Questions = new List<Question>(questions);
        Reload();
    }

    #region Table delegates

    protected override int RequestsNumberOfCells(ACEUITable<QuestionTableItem> table)
    {
        return m_Questions.Count;
    }

    protected override int RequestsNumberOfRows(ACEUITable<QuestionTableItem> table)
    {
        // One row per question and one column, so three questions give a 3×1 list.
        return m_Questions.Count;
    }

    protected override int RequestsNumberOfColumns(ACEUITable<QuestionTableItem> table)
    {
        return 1;
    }

    protected override void RequestsSetupCell(ACEUITable<QuestionTableItem> table, QuestionTableItem cell, ACEIndexPath cellIndex, bool isVisible)
    {
        Question question = m_Questions[cellIndex.index];
        cell.CellItem = question;
    }

    protected override void OnCellClicked(ACEUITable<QuestionTableItem> table, QuestionTableItem cell, ACEIndexPath cellIndex)
    {
        // Reads the question from the cell rather than from m_Questions by index.
        Question question = cell.CellItem;
		ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<QuestionStatsDialog>().Show(question);
		ACEGAWrapper.PostEvent(new DrariNia.General.Button("Item:MyQuestion"));
    }

    #endregion
}

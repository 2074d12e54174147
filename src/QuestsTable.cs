using System;
using System.Collections.Generic;

/// <summary>
/// Lists the visible quests in a one-column table and passes clicks on to the quests. From Awake,
/// the table listens for quest-list refreshes from WIQuestHandler; each refresh copies the list and
/// reloads. On the first refresh, each quest also gets a handler that reloads the table when its
/// availability changes.
/// </summary>
public class QuestsTable : ACEUITable<QuestTableItem>
{
    #region PUBLIC

    #endregion

    #region INTERNAL

    #endregion

    #region PRIVATE

    //PRIVATE VARIABLES
    private List<Quest> m_Quests;

    private bool hasInitializedListeners = false;

    // METHODS
    protected override void OnAwake()
    {
        base.OnAwake();
        // The refresh event is reached through the WIQuestHandler type rather than an instance,
        // and this table never removes its handler.
        WIQuestHandler.OnVisibleQuestsRefreshed += OnQuestsChanged;
    }

    private void OnQuestsChanged(List<Quest> quests)
    {
        // Copies the list, so the table keeps its own list and rebuilds from it on Reload.
        m_Quests = new List<Quest>(quests);

        // Availability handlers are added only to quests in the first list; quests that first
        // appear in a later refresh get none.
        if (!hasInitializedListeners)
        {
            m_Quests.ForEach((quest) =>
            {
                quest.OnAvailabilityChange += (q, availability) =>
                {
                    Reload();
                };
            });
            hasInitializedListeners = true;
        }
        Reload();
    }

    protected override int RequestsNumberOfCells(ACEUITable<QuestTableItem> table)
    {
        // With a single column, the cell count and the row count are both the number of quests.
        return m_Quests.Count;
    }

    protected override int RequestsNumberOfRows(ACEUITable<QuestTableItem> table)
    {
        return m_Quests.Count;
    }

    protected override int RequestsNumberOfColumns(ACEUITable<QuestTableItem> table)
    {
        return 1;
    }

    protected override void RequestsSetupCell(ACEUITable<QuestTableItem> table, QuestTableItem cell, ACEIndexPath cellIndex, bool isVisible)
    {
        var quest = m_Quests[cellIndex.index];
        cell.CellItem = quest;
    }

    protected override void OnCellClicked(ACEUITable<QuestTableItem> table, QuestTableItem cell, ACEIndexPath cellIndex)
    {
        base.OnCellClicked(table, cell, cellIndex);

        var quest = m_Quests[cellIndex.index];

        // The analytics event is posted only for available quests, but Click is called for every
        // quest.
        if (quest.IsAvailable)
        {
            ACEGAWrapper.PostEvent(new DrariNia.General.Button("Item:Quest:" + quest.Type));
        }

        quest.Click();
    }

    #endregion
}

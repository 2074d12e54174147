/*
 * Shows the coins dialog, which can open on a chosen tab and highlights the player's
 * daily-question streak. Show(tabIndex) stores the tab, and OnWillAppear clicks that tab and then
 * reads the streak from the quest handler. OnDidAppear caches ads, and choosing the store tab
 * refreshes the market items.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinsDialog : ACEUIDialog
{
    #region PUBLIC

    #endregion

    #region INTERNAL

    #endregion

    #region PRIVATE

    //PRIVATE VARIABLES
    [SerializeField]
    private PropertyBinding m_BackgroundBinding;

    [SerializeField]
    private List<GameObject> m_DayStreakObjects;

    [SerializeField]
    private List<GameObject> m_Tabs;

    /// <summary>
    /// -1 means no tab is pending, so OnWillAppear leaves the current tab alone.
    /// </summary>
    private int m_TabIndex = -1;

    // METHODS
    public override void Show(OnDialogDismissed onDismiss = null)
    {
        if (m_BackgroundBinding != null)
        {
            // Points the background binding at the shared GameSettings before the dialog is shown.
            m_BackgroundBinding.source.target = ACESetting<GameSettings>.Instance;
        }
        base.Show(onDismiss);
    }

    public void Show(int tabIndex, OnDialogDismissed onDismiss = null)
    {
        // The tab cannot be chosen here; it is stored and applied when the dialog is about to
        // appear.
        m_TabIndex = tabIndex;
        this.Show(onDismiss);
    }

    private void SetCurrentStreak(int streak)
    {
        //Dont let streak be greater than the amount of obejcts or less than 0
        streak = streak < 0 ? 0 : streak >= m_DayStreakObjects.Count ? m_DayStreakObjects.Count : streak;
        //Set all the colors
        for (int i = 0; i < m_DayStreakObjects.Count; ++i)
        {
            // Only the object at position streak - 1 is highlighted, so a streak of 3 lights index
            // 2, and a streak of 0 lights none.
            var UsingColors = (streak == i + 1);
            var currentStreakObject = m_DayStreakObjects[i];
            var textLabels = currentStreakObject.GetComponentsInChildren<UILabel>();
            var toggles = currentStreakObject.GetComponentsInChildren<UIToggle>();
            var widget = currentStreakObject.GetComponent<UIWidget>();
            widget.alpha = UsingColors ? 1f : 0.6f;
            foreach (var label in textLabels)
            {
                label.color = UsingColors ? Color.white : Color.black;
            }
            foreach (var toggle in toggles)
            {
                toggle.value = UsingColors;
            }
        }
    }

    public override void OnWillAppear()
    {
        base.OnWillAppear();

        // An index outside the tab list is ignored. Resetting to -1 keeps a later plain Show from
        // switching tabs again.
        if (m_TabIndex >= 0 && m_TabIndex < m_Tabs.Count)
        {
            // Sends OnClick to the tab object to act as if the player had pressed that tab.
            m_Tabs[m_TabIndex].SendMessage("OnClick");
            m_TabIndex = -1;
        }

        // Without a daily question quest, the streak is not updated and only an error is logged.
        if (ACEMonoSingleton<WIQuestHandler>.Instance.DailyQuestionQuest != null)
        {
            SetCurrentStreak(ACEMonoSingleton<WIQuestHandler>.Instance.DailyQuestionQuest.CurrentDailyConsecutiveCount);
        }
        else
        {
            Debug.LogError("DailyQuestionQuest has not been assigned in the editor!");
        }
    }

    public override void OnDidAppear()
    {
        base.OnDidAppear();

        WIAdHandler.CacheAds();
    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    public void OnStoreTabSelected()
    {
        StoreHandler.RefreshMarketItems();
    }

    #endregion
}

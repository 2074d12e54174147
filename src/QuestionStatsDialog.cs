/*
 * Fills the stats dialog for a question with its gift and curse, the yes and no percentages and
 * counts, and its modes joined in one line, then shows the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestionStatsDialog : ACEUIDialog
{
    #region PUBLIC

    #endregion

    #region INTERNAL

    #endregion

    #region PRIVATE

    //PRIVATE VARIABLES
    [SerializeField]
    private PropertyBinding m_Binding;

    [SerializeField]
    private UILabel m_GiftLabel;

    [SerializeField]
    private UILabel m_CurseLabel;

    [SerializeField]
    private UILabel m_YesPercentageLabel;

    [SerializeField]
    private UILabel m_YesCountLabel;

    [SerializeField]
    private UILabel m_NoPercentageLabel;

    [SerializeField]
    private UILabel m_NoCountLabel;

    [SerializeField]
    private UILabel m_ModesLabel;

    [SerializeField]
    private UISprite m_Bubble1;

    [SerializeField]
    private UISprite m_Bubble2;

    // METHODS
    public void Show(Question question, OnDialogDismissed onDismissed = null)
    {
        if (m_Binding != null)
        {
            m_Binding.source.target = ACESetting<GameSettings>.Instance;
        }
        // colorSwitch is set to true here, so the gift label is white, the curse label is black,
        // bubble 1 is black and bubble 2 is white.
        bool colorSwitch = true;
        m_GiftLabel.text = question.Gift;
        m_CurseLabel.text = question.Curse;
        // A value of 42 is shown as "42%".
        m_YesPercentageLabel.text = question.YesPercentageGroup.ToString() + "%";
        m_NoPercentageLabel.text = question.NoPercentageGroup.ToString() + "%";
        // A count of 12 is shown as "(12)".
        m_YesCountLabel.text = string.Format("({0})", question.YesCountGroup.ToString());
        m_NoCountLabel.text = string.Format("({0})", question.NoCountGroup.ToString());
        m_GiftLabel.color = colorSwitch ? Color.white : Color.black;
        m_CurseLabel.color = !colorSwitch ? Color.white : Color.black;
        m_Bubble1.color = colorSwitch ? Color.black : Color.white;
        m_Bubble2.color = !colorSwitch ? Color.black : Color.white;
        List<BuyableMode> modes = question.GetModes();
        m_ModesLabel.text = string.Empty;
        BuyableMode mode = null;
        for (int i = 0; i < modes.Count; i++)
        {
            mode = modes[i];
            // Puts " - " only between titles, so modes A, B and C give "A - B - C", and an empty
            // list leaves the label empty.
            m_ModesLabel.text = m_ModesLabel.text + mode.Title + (i < modes.Count - 1 ? " - " : string.Empty);
        }
        base.Show(onDismissed);
    }

    #endregion
}

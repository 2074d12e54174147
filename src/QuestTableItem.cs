/*
 * Draws one quest row: title, description, reward, icon and background color. Unavailable quests
 * get a gray background, are dimmed and have their button turned off.
 */
using UnityEngine;

// Disables the warnings for unused variables
#pragma warning disable 169, 0108

public class QuestTableItem : ACEUITableCell
{
    #region PUBLIC

    #endregion

    #region INTERNAL

    #endregion

    #region PRIVATE

    //PRIVATE VARIABLES
    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_DescriptionLabel;

    [SerializeField]
    private UISprite m_BackgroundSprite;

    [SerializeField]
    private UILabel m_CostLabel;

    [SerializeField]
    private UISprite m_IconSprite;

    /// <summary>
    /// A light gray background used for every unavailable quest in place of the quest's own color.
    /// </summary>
    private Color m_InactiveColor = new Color(0.8f, 0.788f, 0.788f);

    // METHODS
    protected override void SetupCell(object item)
    {
        base.SetupCell(item);

        var quest = (Quest)item;
        m_TitleLabel.text = quest.Title;
        m_DescriptionLabel.text = quest.Description;
        // A reward of 50 is shown as "+50¶".
        m_CostLabel.text = string.Format("+{0}¶", quest.RewardAmount);
        m_IconSprite.spriteName = quest.IconName;

        if (quest.IsAvailable)
            m_BackgroundSprite.color = quest.Color;
        else
            m_BackgroundSprite.color = m_InactiveColor;

        // Unavailable quests are dimmed to 0.8 alpha, and their button is turned off so they
        // cannot be clicked.
        this.Widget.alpha = quest.IsAvailable ? 1f : 0.8f;
        this.Button.enabled = quest.IsAvailable;
    }

    #endregion
}

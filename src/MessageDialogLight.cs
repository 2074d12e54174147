/*
 * Shows a dialog with a title and a description, after pointing the optional binding at
 * GameSettings.
 */
using UnityEngine;

public class MessageDialogLight : ACEUIDialog
{
    //PRIVATE VARIABLES
    [SerializeField]
    private PropertyBinding m_Binding;

    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_DescriptionLabel;


    //PUBLIC METHODS
    public void Show(string title, string description, OnDialogDismissed onDismissed = null)
    {
        m_TitleLabel.text = title;
        m_DescriptionLabel.text = description;
        if (m_Binding != null)
        {
            m_Binding.source.target = ACESetting<GameSettings>.Instance;
        }

        base.Show(onDismissed);
    }
}

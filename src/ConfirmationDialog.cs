/*
 * Shows a confirmation dialog with a title, a message and a confirmation label bound to
 * GameSettings. The two-argument overload passes the localized "global.Yes" text as the
 * confirmation.
 */
using UnityEngine;

public class ConfirmationDialog : ACEUIDialog
{
    //PRIVATE VARIABLES
    [SerializeField]
    private PropertyBinding m_Binding;

    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_MessageLabel;

    [ACEIgnore]
    [SerializeField]
    private UILabel
        m_ConfirmationLabel;


    //PUBLIC METHODS
    public void Show(
        string title,
        string message,
        OnDialogDismissed onDismissed = null)
    {
        Show(title, message, ACELocalizedString.GetString("global.Yes"), onDismissed);
    }

    public void Show(
        string title,
        string message,
        string confirmation,
        OnDialogDismissed onDismissed = null)
    {
        if (m_Binding != null)
        {
            m_Binding.source.target = ACESetting<GameSettings>.Instance;
        }

        m_TitleLabel.text = title;
        m_MessageLabel.text = message;

        // A null confirmation, or a dialog without a confirmation label, leaves that label's text
        // as it was.
        if (confirmation != null && m_ConfirmationLabel != null)
            m_ConfirmationLabel.text = confirmation;

        base.Show(onDismissed);
    }
}

/*
 * Presents a titled text-entry dialog. The short Show overload forwards to the full one with a
 * fixed confirmation label. The full one points the optional property binding at the game
 * settings, fills the labels and input, then hands dismissal to the base dialog. InputText reads
 * the input box's current value.
 */
using UnityEngine;

public class InputDialog : ACEUIDialog 
{
    //
    //  Model
    //

    [SerializeField] private PropertyBinding m_Binding;



    //
    //  UI Components
    //

    [SerializeField] private UILabel m_TitleLabel;
    [SerializeField] private UIInput m_Input;
    [SerializeField] [ACEIgnore] private UILabel m_ConfirmationLabel;

    /// <summary>
    /// Get/Set the input text in the box.
    /// </summary>
    public string InputText
    {
        get
        {
            return m_Input.value;
        }

        private set
        {
            m_Input.value = value;
        }
    }

    /// <summary>
    /// Show the given dialog with title.
    /// </summary>
    public void Show(string title, OnDialogDismissed onDismissed = null)
    {
        // Uses "Done!" as the confirmation and supplies no default input text.
        Show(title, "Done!", onDismissed: onDismissed);
    }

    /// <summary>
    /// Show the given dialog with title, message and input string that's already filled.
    /// </summary>
    public void Show(string title, string confirmation, string defaultInputText = null, OnDialogDismissed onDismissed = null)
    {

        if (m_Binding != null)
        {
            m_Binding.source.target = ACESetting<GameSettings>.Instance;
        }
        m_TitleLabel.text = title;

        // A null default keeps whatever defaultText the input already had; this sets defaultText,
        // not value.
        if(defaultInputText != null)
        {
            m_Input.defaultText = defaultInputText;
        }

        // A null confirmation leaves the label's previous text, possibly from an earlier Show.
        if (confirmation != null)
        {
            m_ConfirmationLabel.text = confirmation;
        }

        base.Show(onDismissed);
    }
}

/*
 * Keeps a label's text set to the localized string for a key, with optional inserted values. The
 * text is refreshed on awake in play mode, on Start, when Key is set, and whenever the language
 * changes. The language subscription is made in OnAwake and removed in OnDestroy. With m_RunOnce,
 * the component disables itself after Start in play mode.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
[ExecuteInEditMode]
public class ACEUILocalizeLabel : ACEMonoBehaviour
{
    /// <summary>
    /// When set, Start disables the component in play mode. LocalizeLabel checks enabled, so later
    /// key or language changes leave the text as it is.
    /// </summary>
    [SerializeField]
    bool m_RunOnce = false;

    [HideInInspector]
    [SerializeField]
    private string m_Key = string.Empty;

    [HideInInspector]
    [SerializeField]
    private string m_Suggestions;

    [SerializeField]
    private string[] m_InsertValues = new string[0];

    [SerializeField]
    private bool m_LocalizeValues;

    private UILabel m_Label;

    private UILabel Label
    {
        get
        {
            if (!m_Label)
                m_Label = CachedGameObject.GetComponent<UILabel>();
            return m_Label;
        }
    }

    [ACEExposeProperty]
    public string Key
    {
        get { return m_Key; }
        // Setting a non-empty key re-localizes at once. An empty or null key is stored but leaves
        // the current text unchanged.
        set
        {
            m_Key = value;

            if (!string.IsNullOrEmpty(m_Key))
                LocalizeLabel();
        }
    }

    public string Text
    {
        get { return Label.text; }
    }

    void LocalizeLabel()
    {
        // Skips disabled components, a missing label, and empty keys. m_LocalizeValues and
        // m_InsertValues are passed through to the lookup.
        if (enabled && Label != null && !string.IsNullOrEmpty(m_Key))
             Label.text = ACELocalizationManager.GetString(m_Key, m_LocalizeValues, m_InsertValues);
    }

    protected override void OnAwake()
    {
        // Subscribes even in edit mode, so language switches also refresh labels in the editor.
        ACELocalizationManager.onLanguageChanged += OnLanguageChanged;

        if (!Application.isPlaying)
            return;

        LocalizeLabel();
    }

    void Start()
    {
        LocalizeLabel();
        if (m_RunOnce && Application.isPlaying)
            enabled = false;
    }

    void OnDestroy()
    {
        ACELocalizationManager.onLanguageChanged -= OnLanguageChanged;
    }

    void OnLanguageChanged(ACELocalizationManager.ACELanguage language)
    {
        LocalizeLabel();
    }

}

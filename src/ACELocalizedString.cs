/*
 * Wraps a localization key and resolves its text lazily from ACELocalizationManager, caching the
 * result and falling back to a default text when the key is absent. Each instance subscribes to
 * the manager's static language event in its constructor and unsubscribes in its finalizer. On a
 * language change it clears the cache and passes the new and previous text to onChanged.
 */
using System;
using UnityEngine;

[Serializable]
public class ACELocalizedString
{
	#region Internal classes
	public delegate void OnChanged(string newString, string previousString);
	#endregion

	#region Public vars
	public OnChanged onChanged;
	#endregion

	#region Serialized vars
	[SerializeField]
	private string m_Key;

	private string m_Text;

	[SerializeField]
	string m_DefaultText = "[Not found!]";

	// Holds this string weakly, so that the static event does not keep it alive and the finalizer can unsubscribe
	private ACELocalizationManager.OnLanguageChanged m_LanguageChangedHandler;
	#endregion

	#region Constructors

	public ACELocalizedString()
	{
		WeakReference self = new WeakReference(this);
		m_LanguageChangedHandler = language =>
		{
			ACELocalizedString target = self.Target as ACELocalizedString;
			if (target != null)
			{
				target.OnLanguageChanged(language);
			}
		};
		ACELocalizationManager.onLanguageChanged += m_LanguageChangedHandler;
	}

	public ACELocalizedString(OnChanged whenChanged) : this()
	{
		this.onChanged += whenChanged;
	}

	/// <summary>
	/// The key is stored directly, so no text is resolved here; that happens on the first read of
	/// Text.
	/// </summary>
	public ACELocalizedString(string key) : this()
	{
		this.m_Key = key;
	}
	~ACELocalizedString()
	{
		ACELocalizationManager.onLanguageChanged -= m_LanguageChangedHandler;
	}
	#endregion

	#region Properties
	public string Key
	{
		set
		{
			// A null key is logged and ignored, which leaves both the key and the cached text
			// unchanged.
			if (value == null)
			{
				Debug.LogError("Key is null!");
				return;
			}
			this.m_Key = value;
			if (ACELocalizationManager.HasString(value))
			{
				this.m_Text = ACELocalizationManager.GetString((this.m_Key));
			}
			else
			{
				this.m_Text = m_DefaultText;
			}
		}
	}

	public string Text
	{
		get
		{
			// With an empty default text the cache stays empty, so the lookup repeats on every
			// read.
			if (string.IsNullOrEmpty(this.m_Text))
			{
				if (!string.IsNullOrEmpty(this.m_Key) && ACELocalizationManager.HasString((this.m_Key)))
				{
					return this.m_Text = ACELocalizationManager.GetString((this.m_Key));
				}
				else
				{
					return this.m_Text = m_DefaultText;
				}
			}
			return this.m_Text;
		}
	}
	#endregion

	#region Public methods
	public override string ToString()
	{
		return this.Text;
	}

	private void OnLanguageChanged(ACELocalizationManager.ACELanguage language)
	{
		// Text is read before the cache is cleared so prev_text holds the old language's string.
		// Reading Text again in the callback then resolves it against the new database.
		string prev_text = Text;
		this.m_Text = null;
		if (this.onChanged != null)
		{
			this.onChanged(Text, prev_text);
		}
	}

	public static string GetString(string key, params object[] insertValues)
	{
		return ACELocalizationManager.GetString(key, insertValues);
	}
	#endregion
}

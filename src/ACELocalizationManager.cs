using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// A localization manager for handling text localization at runtime. <para/>
/// Use the method <see cref="GetString(string)"/> or <see cref="GetString(string, object[])"/> to retrieve a localized string.
/// </summary>
[ExecuteInEditMode]
public class ACELocalizationManager : ACEMonoSingleton<ACELocalizationManager>
{
	#region Internal classes

	[Serializable]
	public class ACELanguage
	{
		[SerializeField]
		SystemLanguage m_SystemLanguage = SystemLanguage.Unknown;

		[SerializeField]
		string m_LanguageCode = string.Empty;

		[SerializeField]
		string m_Name = string.Empty;

		[SerializeField]
		string m_Filepath = string.Empty;

		[SerializeField]
		string m_FileContent = string.Empty;

		public bool IsFoldedOut;

		public ACELanguage(SystemLanguage systemLanguage)
		{
			this.SystemLanguage = systemLanguage;
		}

		public string LanguageCode
		{
			get
			{
				return this.m_LanguageCode;
			}
			set
			{
				this.m_LanguageCode = value;
			}
		}

		public bool IsAvailable
		{
			get
			{
				return !string.IsNullOrEmpty(FileContent);
			}
		}

		public SystemLanguage SystemLanguage
		{
			get
			{
				return this.m_SystemLanguage;
			}
			private set
			{
				this.m_SystemLanguage = value;
				this.m_Name = this.m_SystemLanguage.ToString();
			}
		}

		public string Name
		{
			get
			{
				return this.m_Name;
			}
		}

		public string Filepath
		{
			get
			{
				return this.m_Filepath;
			}
			set
			{
				m_Filepath = value;
				if (!string.IsNullOrEmpty(this.m_Filepath))
				{
					string[] extensionSplit = this.m_Filepath.Split('.');
					if (extensionSplit.Length > 1)
					{
						this.LanguageCode = extensionSplit[extensionSplit.Length - 2];

						string output = null;
						try
						{
							output = File.ReadAllText(this.m_Filepath);
							if (output == null)
							{
								Debug.LogWarning("No language-resources found at path:\n" + this.m_Filepath, ACELocalizationManager.Instance);
							}

							this.FileContent = output;
						}
						catch (Exception e)
						{
							Debug.LogError(string.Format("No language-resources found at path: {0} \n\tError:{1}", this.m_Filepath, e.ToString()), ACELocalizationManager.Instance);
						}
					}
				}
			}
		}

		public string FileContent
		{
			get
			{
				return this.m_FileContent;
			}
			private set
			{
				this.m_FileContent = value;
			}
		}
	}
	#endregion

	#region Public vars
	// Event for when a language has been changed
	public delegate void OnLanguageChanged(ACELanguage language);
	/// <summary>
	/// Event is sent whenever that the current language has been changed. 
	/// </summary>
	public static event OnLanguageChanged onLanguageChanged;
	#endregion

	#region Serialized vars
	[HideInInspector][SerializeField] List<ACELanguage> m_Languages;
	[SerializeField] bool m_UseSystemLanguage;
	[SerializeField] SystemLanguage m_SelectedLanguage = SystemLanguage.English;
	[SerializeField] SystemLanguage m_DefaultLanguage = SystemLanguage.English;
	#endregion

	#region Private vars
	string m_XMLHeader = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<root>";
	Dictionary<string, string> m_TextDataBase = new Dictionary<string, string>();
	static char m_LeftBracket = '{';
	static char m_RightBracket = '}';
	#endregion


	#region Properties
	public ACELanguage CurrentLanguage
	{
		get
		{
			return m_Languages.Find(obj => obj.SystemLanguage.Equals(m_SelectedLanguage));
		}
	}

	public List<ACELanguage> Languages
	{
		get
		{
			return this.m_Languages;
		}
	}

	public static ACELanguage GetLanguage(SystemLanguage sysLanguage)
	{
		return ACELocalizationManager.Instance.m_Languages.Find(obj => obj.SystemLanguage.Equals(sysLanguage) && obj.IsAvailable);
	}

	public static void SetLanguage(SystemLanguage sysLanguage)
	{
		ACELanguage newLanguage = GetLanguage(sysLanguage);
		if (newLanguage != null)
		{
			ACELocalizationManager.Instance.LoadLocalizationResource(newLanguage);
		}
		else if (!sysLanguage.Equals(ACELocalizationManager.Instance.m_DefaultLanguage))
		{
			Debug.LogWarning(string.Format("Language '{0}' is not supported, using default ({1})!", sysLanguage.ToString(), ACELocalizationManager.Instance.m_DefaultLanguage.ToString()), ACELocalizationManager.Instance);
			SetLanguage(ACELocalizationManager.Instance.m_DefaultLanguage);
		}
		else
		{
			Debug.LogWarning("Language '" + sysLanguage.ToString() + "' is not supported!", ACELocalizationManager.Instance);
		}
	}

	public static bool HasLanguage(SystemLanguage sysLanguage)
	{
		ACELanguage newLanguage = ACELocalizationManager.Instance.m_Languages.Find(obj => obj.SystemLanguage.Equals(sysLanguage) && obj.IsAvailable);
		return (newLanguage != null);
	}
	#endregion

	#region Public methods
	/// <summary>
	/// Returns true if a localized text can be found for the specified key.
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public static bool HasString(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return false;
		}
		return ACELocalizationManager.Instance.m_TextDataBase.ContainsKey(key);
	}

	/// <summary>
	/// Returns the localized string for the specified key.
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public static string GetString(string key)
	{
		string localizedString = null;
		if (ACELocalizationManager.Instance.m_TextDataBase.TryGetValue(key, out localizedString))
		{
			return localizedString;
		}
		else
		{
			return "Not found!";
		}
	}

	/// <summary>
	/// Returns the localized string for the specified key and inserts the specified values at given indices.<para/>
	/// The indices of the values to be inserted are defined by {0}, {1} and so forth. Count starts at 0.
	/// </summary>
	/// <param name="key"></param>
	/// <param name="insertValues"></param>
	/// <returns></returns>
	public static string GetString(string key, params object[] insertValues)
	{
		return GetString(key, false, insertValues);
	}

	/// <summary>
	/// Returns the localized string for the specified key and inserts the specified values at given indices.<para/>
	/// The indices of the values to be inserted are defined by {0}, {1} and so forth. Count starts at 0.
	/// </summary>
	/// <param name="key"></param>
	/// <param name="localizeInsertValues"></param>
	/// <param name="insertValues"></param>
	/// <returns></returns>
	public static string GetString(string key, bool localizeInsertValues, params object[] insertValues)
	{
		if (!ACELocalizationManager.HasString(key))
		{
			return "Not found!";
		}
		string localized = ACELocalizationManager.GetString(key);

		string insertValue = null;
		for (int i = 0; i < insertValues.Length; i++)
		{
			if (insertValues[i] == null)
			{
				continue;
			}
			insertValue = insertValues[i].ToString();
			if (!InsertValue(insertValue, ref localized, i, localizeInsertValues))
			{
				Debug.LogError("Could not insert value '" + insertValue + "' (param " + i + ") into localizedString '" + localized + "'!" + "\nKey: " + key, ACELocalizationManager.Instance);
				return "[Error!]";
			}
		}
		return localized;
	}

	/// <summary>
	/// Returns the number of available inserts for the localized string of the given key. <para/>
	/// e.g. "I own {0} movies." has 1 insert, "{0} {1}" has 2 inserts.
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public static int GetInsertCount(string key)
	{
		string localized = GetString(key);
		int insertCount = 0;
		bool field = false;
		foreach (char chr in localized)
		{
			if (field)
			{
				if (chr == m_RightBracket)
				{
					insertCount++;
					field = false;
				}
			}
			else
			{
				field = chr == m_LeftBracket;
			}
		}
		return insertCount;
	}

	/// <summary>
	/// Returns a string array with keys in the current database that contain the specified sub-key.
	/// </summary>
	/// <param name="subKey"></param>
	/// <returns></returns>
	public static string[] GetMatchingKeys(string subKey)
	{
		List<string> matchingKeys = new List<string>();
		foreach (string key in ACELocalizationManager.Instance.m_TextDataBase.Keys)
		{
			if (key.Contains(subKey))
			{
				matchingKeys.Add(key);
			}
		}
		return matchingKeys.ToArray();
	}

	/// <summary>
	/// Reloads the language resources of the currently selected language.
	/// </summary>
	public static void ReloadResources()
	{
		ACELocalizationManager.Instance.LoadLocalizationResource(Instance.CurrentLanguage);
	}
	#endregion

	#region Internal methods
	private void LoadLocalizationResource(ACELanguage language)
	{
		if (!language.IsAvailable)
		{
			Debug.LogError("Filepath null or empty!", ACELocalizationManager.Instance);
			return;
		}

		this.m_TextDataBase.Clear();
		m_SelectedLanguage = language.SystemLanguage;

		string fileContent           = language.FileContent;
		int xsdComponentLength = "</xsd:schema>".Length;
		int xsdComponentIndex  = fileContent.IndexOf("</xsd:schema>");

		//make sure to skip the </xsd:schema> tag, when there is one
		xsdComponentIndex = xsdComponentIndex < 0 ? 0 : xsdComponentIndex + xsdComponentLength;

		string xmlString = fileContent.Substring(xsdComponentIndex);
		xmlString = m_XMLHeader + xmlString;

		XmlReader reader = XmlReader.Create(new StringReader(xmlString));

		ReadElements(reader);

		reader.Close();
		if (onLanguageChanged != null)
		{
			onLanguageChanged(this.CurrentLanguage);
		}
	}

	void ReadElements(XmlReader reader)
	{
		while (reader.Read())
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			if (reader.Name == "data")
			{
				this.ReadData(reader);
			}
		}
	}

	void ReadData(XmlReader reader)
	{
		string textKey = "ERROR";
		string value = "ERROR";

		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.Name == "name")
				{
					textKey = reader.Value;
				}
			}
		}
		// Read: Value
		reader.MoveToElement();
		if (reader.ReadToDescendant("value"))
		{
			do
			{
				value = reader.ReadString();
			}
			while (reader.ReadToNextSibling("value"));
		}
		this.m_TextDataBase.Add(textKey, value);
	}

	static bool InsertValue(string insertValue, ref string inString, int insertValueIndex, bool localizeValue = false)
	{
		int foundLeftBracketIndex = 0;
		int foundRightBracketIndex = 0;
		int currentValueIndex = -1;

		// Find indices for the string insert values
		while (currentValueIndex != insertValueIndex)
		{
			// Check for left bracket
			foundLeftBracketIndex = inString.IndexOf(m_LeftBracket, foundRightBracketIndex);
			if (foundLeftBracketIndex < 0)
			{
				Debug.LogError("Couldn't find left bracket '" + m_LeftBracket + "' for insertIndex " + insertValueIndex + "!", ACELocalizationManager.Instance);
				return false;
			}

			// Check for right bracket
			foundRightBracketIndex = inString.IndexOf(m_RightBracket, foundLeftBracketIndex);
			if (foundRightBracketIndex > 0)
			{
				// Check continuity
				string valueIndexString = inString.Substring(foundLeftBracketIndex + 1, foundRightBracketIndex - foundLeftBracketIndex - 1);
				if (!int.TryParse(valueIndexString, out currentValueIndex))
				{
					// Cannot convert to int
					Debug.LogError("Enclosing brackets '" + m_LeftBracket + " & " + m_RightBracket + "' at index " + foundLeftBracketIndex + " & " + foundRightBracketIndex + " resp. had invalid int-value!", ACELocalizationManager.Instance);
					return false;
				}
				continue;
			}
			else
			{
				// No valid right bracket found!
				Debug.LogError("Invalid enclosing brackets found! Should be " + m_LeftBracket + " & " + m_RightBracket + "!", ACELocalizationManager.Instance);
				return false;
			}
		}

		// Can localize string inside value / bracket?
		if (localizeValue && ACELocalizationManager.HasString(insertValue))
		{
			insertValue = ACELocalizationManager.GetString(insertValue);
		}

		// Remove markup / bracket and insert (localized) value. Return substitude
		inString = inString.Remove(foundLeftBracketIndex, foundRightBracketIndex - foundLeftBracketIndex + 1).Insert(foundLeftBracketIndex, insertValue);
		return true;
	}
	#endregion

	#region Private methods
	private void SetupLanguage()
	{
		if (this.m_UseSystemLanguage)
		{
			m_SelectedLanguage = Application.systemLanguage;
		}
		SetLanguage(m_SelectedLanguage);
	}

	private void SetupLanguages()
	{
		m_Languages = new List<ACELanguage>();
		SystemLanguage[] systemLanguages = (SystemLanguage[])Enum.GetValues(typeof(SystemLanguage));
		foreach (SystemLanguage language in systemLanguages)
		{
			if (!m_Languages.Exists(obj => obj.SystemLanguage.Equals(language)))
			{
				m_Languages.Add(new ACELanguage(language));
			}
		}
	}
	#endregion

	protected override void OnAwake()
	{
		base.OnAwake();
		this.SetupLanguage();
	}
}

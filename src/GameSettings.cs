/*
 * Holds the game's chosen color and mode plus answer sounds as settings, with a derived theme
 * color and mode title kept in step: setting GameColor or GameMode first updates ThemeColor or
 * ModeTitle, then stores the chosen object itself. Every setter hands its new value and field to
 * SetPropertyField under the property's own name.
 */
using UnityEngine;
public class GameSettings : ACESetting<GameSettings>
{
	[SerializeField, HideInInspector]
	private BuyableColor m_GameColor;

	[HideInInspector, SerializeField]
	private BuyableMode m_Mode;
	
	[SerializeField, HideInInspector]
	private AudioClip m_CorrectAnswerSound;
	
	[HideInInspector, SerializeField]
	private AudioClip m_WrongAnswerSound;

	[HideInInspector, SerializeField]
	private Color m_ThemeColor = Color.white;

	[SerializeField, HideInInspector]
	private string m_ModeTitle = string.Empty;

	[ACESetting(false)]
	[ACEExposeProperty]
	public Color ThemeColor
	{
		get
		{
			return m_ThemeColor;
		}
		set
		{
			SetPropertyField("ThemeColor", ref m_ThemeColor, value);
		}
	}
	
	[ACEExposeProperty]
	[ACESetting(false)]
	public string ModeTitle
	{
		get
		{
			return m_ModeTitle;
		}
		set
		{
			SetPropertyField("ModeTitle", ref m_ModeTitle, value);
		}
	}

	[ACESetting(true)]
	public BuyableColor GameColor
	{
		get
		{
			return m_GameColor;
		}
		set
		{
			// A null color is ignored, so ThemeColor and GameColor keep their previous values.
			if(value == null)
				return;

			ThemeColor = value.BGColor;
			SetPropertyField("GameColor", ref m_GameColor, value);
		}
	}

	[ACESetting(true)]
	public BuyableMode GameMode
	{
		get
		{
			return m_Mode;
		}
		set
		{
			// Unlike GameColor, a null mode is stored and clears ModeTitle to an empty string.
			ModeTitle = value != null ? value.Title : string.Empty;
			SetPropertyField("GameMode", ref m_Mode, value);
		}
	}

	[ACEExposeProperty]
	public AudioClip CorrectAnswerSound
	{
		get
		{
			return m_CorrectAnswerSound;
		}
		set
		{
			m_CorrectAnswerSound = value;
			SetPropertyField("CorrectAnswerSound", ref m_CorrectAnswerSound, value);
		}
	}
	
	[ACEExposeProperty]
	public AudioClip WrongAnswerSound
	{
		get
		{
			return m_WrongAnswerSound;
		}
		set
		{
			m_WrongAnswerSound = value;
			SetPropertyField("WrongAnswerSound", ref m_WrongAnswerSound, value);
		}
	}
}

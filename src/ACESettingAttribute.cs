/*
 * Marks an ACESetting property; IsPersistant, true unless false is passed, puts it among the saved
 * and loaded properties.
 */
using UnityEngine;


public class ACESettingAttribute : System.Attribute 
{
	#region Properties
	public bool IsPersistant {get{return m_Persistant;}}
	#endregion

	public ACESettingAttribute(bool persistant = true)
	{
		m_Persistant = persistant;
	}

	private bool m_Persistant = true;
}

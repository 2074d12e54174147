using UnityEngine;

public class ACEValidateAttribute : System.Attribute
{
	/// <summary>
	/// Mark method to be called when the editor edits the object (called from OnValidate-method).
	/// </summary>
	public ACEValidateAttribute(){}
}

using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Property)]
public class ACEExposePropertyAttribute : System.Attribute
{
	/// <summary>
	/// Mark property as valid for the editor!
	/// </summary>
    public ACEExposePropertyAttribute() { }
}

using UnityEngine;

public class ACEIgnoreAttribute : System.Attribute
{
	/// <summary>
	/// Mark proeprty to be ignored by defaults
	/// </summary>
    public ACEIgnoreAttribute() { }
}

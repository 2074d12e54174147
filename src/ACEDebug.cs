/*
 * Logging helpers. ValidateRef logs an error and returns true when a reference is null. The error
 * can be tied to a context object, so the console can point at it.
 */
using UnityEngine;
using System;

public static class ACEDebug {
    /// <summary>
    /// Check for null and give error message and debug even if it's a lambda function
    /// </summary>
    /// <returns><c>true</c>, if reference is null, <c>false</c> otherwise.</returns>
    public static bool ValidateRef(object reference, string description)
    {
        // Passes no context object, so the error is not tied to any scene object.
        return ValidateRef(reference, null, description);        
    }

    public static bool ValidateRef(object reference, UnityEngine.Object context, string extra = "")
    {
        bool isNull = (reference == null);
        if (isNull) {
            Debug.LogError("Reference is null!\n" + extra ,context);
        }

        return isNull;
    }
	
	#region Draw bounds

    public static void DrawBounds(Bounds b, Color color = new Color())
    {
        // An all-zero colour, which is the default argument, means no colour was given and becomes
        // red.
        if (color.r == 0 && color.g == 0 && color.b == 0 && color.a == 0)
        {
            color = Color.red;
        }
    }

    #endregion
}

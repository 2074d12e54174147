/*
 * Converts bounds given in a parent's local space into world space. Bounds is a struct, so the
 * caller's copy is not changed.
 */
using UnityEngine;

/// <summary>
/// Holder for some methods that can or can't be considered as math
/// </summary>
public static class ACEMath {

	/// <summary>
	/// Scales bounds of some object as if the object moved to another parent
	/// </summary>
	/// <returns>Transformed bounds</returns>
	/// <param name="localBounds">Local bounds.</param>
	/// <param name="parent">Parent transform of the object with localBounds</param>
	public static Bounds BoundsToGlobal(Bounds localBounds, Transform parent)
	{
		// calculate new center of the bounds as if the object (of those bounds) moved to new parent.
		localBounds.center = parent.TransformPoint(localBounds.center);
		
		// get bounds size: the size scaled by the parent's global scale (a rotation does not turn the size).
		localBounds.size = Vector3.Scale(localBounds.size, parent.lossyScale);

		// Example: a parent at (10,0,0) with scale 2 and no rotation, given local center (1,0,0)
		// and size (1,1,1), returns center (12,0,0) and size (2,2,2).
		return localBounds;
	}
}

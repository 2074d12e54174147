/*
 * Forces each subclass to implement Unity's Awake callback.
 */
using UnityEngine;

public abstract class ACEBaseMonoBehaviour : MonoBehaviour {
	#region Unity Lifecycle

	protected abstract void Awake ();
	#endregion
}

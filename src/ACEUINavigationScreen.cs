/*
 * Holds per-screen top bar settings: the left and right items and whether the bar is shown.
 */
using UnityEngine;

public class ACEUINavigationScreen : MonoBehaviour {

	public ACEUITopBarItem leftItem;
	public ACEUITopBarItem rightItem;
	public bool showTopBar = true;
}

/*
 * Small enums for web-view layout and video: a nine-point screen anchor, two orientations and the
 * video readiness states.
 */
using UnityEngine;

#region UI

/// <summary>
/// Specify the component's screen anchor position on the screen. 
/// </summary>
public enum IconViewPositionAnchor {
	/// <summary>
	/// The values run 1 to 9 row by row from the top left, so no member is zero and
	/// default(IconViewPositionAnchor) matches no name.
	/// </summary>
	TOP_LEFT = 1,
	TOP_CENTER = 2,
	TOP_RIGHT = 3,
	CENTER_LEFT = 4,
	CENTER = 5,
	CENTER_RIGHT = 6,
	BOTTOM_LEFT = 7,
	BOTTOM_CENTER = 8,
	BOTTOM_RIGHT = 9
}

#endregion

#region Browser

/// <summary>
/// Orientation of subject. Usually used for UniWebView.
/// </summary>
public enum UniWebViewOrientation  {
	Portrait,
	LandScape,
}

#endregion

#region Video

public enum VideoState {
	Ready = 1,
	LoadingFailed = 2,
	Loading = 3,
	NotReady = 4
}

#endregion

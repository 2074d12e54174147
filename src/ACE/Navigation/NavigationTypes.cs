/*
 * Direction and style of screen transitions, plus delegates for when a transition starts and when
 * it ends.
 */
namespace ACE.Navigation
{
	public enum NavigationDirection
	{
		Forward = 0,
		Backward = 1,
	}

	public enum TransitionStyle
	{
		HorizontalSlide = 0,
		VerticalSpinn = 1,
	}

	/// <summary>
	/// Both delegates take the same arguments, so one method can handle both the start and the end
	/// of a transition.
	/// </summary>
	public delegate void OnTransitionStartedDelegate(ACEUINavigationTransition transition, ACETransitionParameter transParams, ACEUIScreen fromWindow, ACEUIScreen toWindow, NavigationDirection direction, float duration);

	public delegate void OnTransitionEndedDelegate(ACEUINavigationTransition transition, ACETransitionParameter transParams, ACEUIScreen fromWindow, ACEUIScreen toWindow, NavigationDirection direction, float duration);
}

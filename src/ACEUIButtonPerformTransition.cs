/*
 * NGUI input handler that fires a navigation transition in the chosen direction when the
 * configured trigger (press-down, click or double-click) arrives while the component is enabled.
 * With clearStack set, it passes a bundle holding the ClearStack key with an empty value.
 */
using UnityEngine;
using ACE;
using ACE.Navigation;

public class ACEUIButtonPerformTransition : MonoBehaviour
{
	public ACEUINavigationTransition	transition;
	public NavigationDirection			direction;
	public AnimationOrTween.Trigger		trigger;
	public bool							clearStack;
	
	void OnPress(bool isPressed)
	{
		// Only the press-down edge counts; the release, where isPressed is false, is ignored.
		if (enabled && isPressed && trigger == AnimationOrTween.Trigger.OnPress)
			PerformTransition();
	}
	
	void OnClick()
	{
		if (enabled && trigger == AnimationOrTween.Trigger.OnClick)
			PerformTransition();
	}
	
	void OnDoubleClick()
	{
		if (enabled && trigger == AnimationOrTween.Trigger.OnDoubleClick)
			PerformTransition();
	}

	public void PerformTransition()
	{
		// Logs an error and does nothing else when no transition is assigned.
		if (transition == null)
		{
			Debug.LogError("No transition specified as target!");
			return;
		}

		if (!clearStack)
		{
			transition.PerformTransition( direction );
		}
		else
		{
			transition.PerformTransition( direction, new ACEBundle()
														{ { BundleKeys.ClearStack, string.Empty } } );
		}
	}
}

using ACE.Navigation;
using ACE.UI;
using System;
using ACE;

public class ScreenProfile : ACEMonoBehaviour, IACEScreen
{
	#region Flags
	/// <summary>
	/// Flag delegate that my be overriden.
	/// </summary>
	public void OnScreenWillAppear(ACETransitionParameter transitionParam)
	{
	}

	/// <summary>
	/// Flag delegate that may be overriden.
	/// </summary>
	public void OnScreenDidAppear(ACETransitionParameter transitionParam)
	{

	}

	/// <summary>
	/// Flag delegate that my be overriden.
	/// </summary>
	public void OnScreenWillDisappear(ACETransitionParameter transitionParam)
	{

	}

	/// <summary>
	/// Flag delegate that may be overriden.
	/// </summary>
	public void OnScreenDidDisappear(ACETransitionParameter transitionParam)
	{

	}
	#endregion
}

using ACE;
using ACE.Navigation;
using ACE.UI;
using System.Collections.Generic;
using UnityEngine;

public class OverviewScreen : ACEMonoBehaviour, IACEScreen
{
	/// <summary>
	/// The tabs.
	/// </summary>
	[SerializeField]
	private List<GameObject> m_Tabs;

    #region OnClick events

    /// <summary>
    /// Called by the Inspector through UIButtonMessage.
    /// </summary>
    public void OnCoinsClickedPlus()
    {
		ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<CoinsDialog>().Show(1);
    }

    /// <summary>
    /// Called by the Inspector through UIButtonMessage.
    /// </summary>
    public void OnCoinsClickedBig()
    {
		ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<CoinsDialog>().Show(0);
    }
    #endregion
    #region UIViewController

    /// <summary>
    /// Flag delegate that my be overriden.
    /// </summary>
    public void OnScreenWillAppear(ACETransitionParameter transitionParam)
	{
		int tabIndex = -1;
		if (transitionParam.Bundle.ContainsKey("tabIndex"))
		{
			tabIndex = transitionParam.GetFromBundle<int>("tabIndex");
		}

		if (tabIndex >= 0 && tabIndex < m_Tabs.Count)
		{
			m_Tabs[tabIndex].SendMessage("OnClick");
		}
		
	    ACEMonoSingleton<WIQuestHandler>.Instance.Refresh();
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

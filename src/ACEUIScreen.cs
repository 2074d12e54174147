/*
 * A UI screen that takes will/did appear and disappear calls from transitions, and it tracks the
 * current and focused screen. Each call goes to a static delegate and to child components through
 * BroadcastMessage. On the first Start with an empty table, it builds a static, name-keyed table
 * of the ACEUIScreen components under ACEApp.Instance. A screen flagged as initial then plays out
 * an appear sequence so it becomes CurrentScreen. Static helpers report the device screen size and
 * the app panel's view size; transitions use GUIWidth as the slide distance.
 */
using System.Collections.Generic;
using ACE;
using UnityEngine;
using ACE.Extensions.Unity;
using ACE.Navigation;

[RequireComponent( typeof( UIWidget ) )]
[ExecuteInEditMode]
public class ACEUIScreen : ACEMonoBehaviour
{
	#region Events

	public delegate void OnScreenWillAppear( ACETransitionParameter transitionParam );

	public delegate void OnScreenDidAppear( ACETransitionParameter transitionParam );

	public delegate void OnScreenWillDisappear( ACETransitionParameter transitionParam );

	public delegate void OnScreenDidDisappear( ACETransitionParameter transitionParam );
	/// <summary>
	/// Static, so each subscriber hears these events from every screen.
	/// </summary>
	public static OnScreenWillAppear onScreenWillAppearDelegate;
	public static OnScreenDidAppear onScreenDidAppearDelegate;
	public static OnScreenWillDisappear onScreenWillDisappearDelegate;
	public static OnScreenDidDisappear onScreenDidDisappearDelegate;

	#endregion

	#region Public Properties

	/// <summary>
	/// Read in OnAwake for initial focus and in Start to run the simulated appear sequence.
	/// </summary>
	public bool m_IsInitialScreen = false;
	[ACEIgnore]
	[SerializeField]
	public ACEUITopBarItem m_LeftItem = null;
	[ACEIgnore]
	[SerializeField]
	public ACEUITopBarItem m_RightItem = null;

	UIWidget m_Widget = null;

	[HideInInspector]
	[SerializeField]
	Vector3 m_ActualPosition = Vector3.zero;

	[HideInInspector]
	[SerializeField]
	private bool m_WasInitialPanel = false;

	[SerializeField]
	[HideInInspector]
	// ReSharper disable once InconsistentNaming
	private ACEUIScreen m_InitialScreen;

	public ACELocalizedString m_Title = new ACELocalizedString();
	public bool m_ShowTopBar = true;
	public bool m_SetTitle = true;

	[SerializeField]
	private bool m_DisableOnStart = true;

	private static ACEUIScreen s_InitialScreen = null;

	/// <summary>
	/// Keyed by GameObject name; a duplicate name makes Dictionary.Add throw while the table is
	/// built.
	/// </summary>
	private static Dictionary<string, ACEUIScreen> s_ScreenTable = new Dictionary<string, ACEUIScreen>();

	public static ACEUIScreen CurrentScreen
	{
		get;
		private set;
	}

	public ACEUITopBar TopBar
	{
		get;
		set;
	}

	//-------

	public string Titel
	{
		get
		{
			return m_Title.Text;
		}
	}

	public bool IsInFocus
	{
		get;
		private set;
	}

	public UIWidget Widget
	{
		get
		{
			if( m_Widget == null )
			{
				m_Widget = CachedGameObject.GetComponent<UIWidget>();
			}

			return m_Widget;
		}
	}

	#endregion

	#region Public Methods

	public void ScreenWillAppear( ACETransitionParameter transitionParam )
	{
		// With a null parameter, the delegates and the broadcast are skipped and only an error is
		// logged.
		if( transitionParam == null )
		{
			Debug.LogError( "Can't broadcast Message, no parameters passed to 'ScreenWillAppear'!", CachedGameObject );
			return;
		}

		if( onScreenWillAppearDelegate != null )
		{
			onScreenWillAppearDelegate( transitionParam );
		}

		BroadcastMessage( "OnScreenWillAppear", transitionParam, SendMessageOptions.DontRequireReceiver );
	}

	public void ScreenDidAppear( ACETransitionParameter transitionParam )
	{
		// Current screen and focus are set before the null check, so they change even when the
		// parameter is null.
		CurrentScreen = this;
		IsInFocus = true;

		if( transitionParam == null )
		{
			Debug.LogError( "Can't broadcast Message, no parameters passed to 'ScreenDidAppear'!", CachedGameObject );
			return;
		}

		if( onScreenDidAppearDelegate != null )
		{
			onScreenDidAppearDelegate( transitionParam );
		}

		BroadcastMessage( "OnScreenDidAppear", transitionParam, SendMessageOptions.DontRequireReceiver );
	}

	public void ScreenWillDisappear( ACETransitionParameter transitionParam )
	{
		// Unlike the appear methods, no null check is made; the parameter is passed on as given.
		if( onScreenWillDisappearDelegate != null )
		{
			onScreenWillDisappearDelegate( transitionParam );
		}

		BroadcastMessage( "OnScreenWillDisappear", transitionParam, SendMessageOptions.DontRequireReceiver );
	}

	public void ScreenDidDisappear( ACETransitionParameter transitionParam )
	{
		IsInFocus = false;

		if( onScreenDidDisappearDelegate != null )
		{
			onScreenDidDisappearDelegate( transitionParam );
		}

		BroadcastMessage( "OnScreenDidDisappear", transitionParam, SendMessageOptions.DontRequireReceiver );
	}

	static public ACEUIScreen GetScreenFor( GameObject child )
	{
		return NGUITools.FindInParents<ACEUIScreen>( child );
	}

	static public ACEUIScreen GetScreen( string screenName )
	{
		if( s_ScreenTable.ContainsKey( screenName ) )
		{
			// An unknown name logs an error and returns null instead of throwing.
			return s_ScreenTable[screenName];
		}

		Debug.LogError( "ACEUIScreen: A screen with name '" + screenName + "' does not exist!" );
		return null;
	}

	static public bool IsVisible( UIWidget widget )
	{
		return ACEApp.Panel.IsVisible( widget );
	}

	//-------

	static public float ScreenWidth
	{
		get
		{
			return Screen.width;
		}
	}

	static public float ScreenHeight
	{
		get
		{
			return Screen.height;
		}
	}

	static public int GUIWidth
	{
		get
		{
			// The cast to int drops the fractional part of the panel's view width.
			return (int)ACEApp.Panel.GetViewSize().x;
		}
	}

	static public int GUIHeight
	{
		get
		{
			return (int)ACEApp.Panel.GetViewSize().y;
		}
	}

	#endregion

	#region Private Properties

	private void SetAsInitialScreen()
	{
		// Runs only in edit mode; in play mode it returns at once.
		if( Application.isPlaying )
		{
			return;
		}

		// Taken when no screen or a different one holds the initial role: the old holder loses its
		// flags and focus and is moved back by Reposition, then this screen takes the role.
		if( s_InitialScreen == null || s_InitialScreen != this )
		{
			if( s_InitialScreen )
			{
				s_InitialScreen.m_IsInitialScreen = false;
				s_InitialScreen.m_WasInitialPanel = false;
				s_InitialScreen.IsInFocus = false;
				s_InitialScreen.Reposition();
			}

			if( !m_WasInitialPanel )
			{
				// Saved only if this screen was not already initial, so the zero position set
				// below is never recorded.
				m_ActualPosition = CachedTransform.localPosition;
			}

			s_InitialScreen = this;
			m_IsInitialScreen = true;
			m_WasInitialPanel = true;
			IsInFocus = true;

			if( !m_ShowTopBar )
			{
				ACEUINavigationController.TopBar.Disable( true );
			}
			else
			{
				ACEUINavigationController.TopBar.Enable( true );
				ACEUINavigationController.TopBar.Title = Titel;
				ACEUINavigationController.TopBar.SetLeftItem( m_LeftItem );
				ACEUINavigationController.TopBar.SetRightItem( m_RightItem );
				ACEUINavigationController.TopBar.ShowBackButton( false );
			}

			// Set to correct position
			CachedTransform.localPosition = Vector3.zero;
		}
		else if( m_IsInitialScreen )
		{
			// Already initial: only the top bar is refreshed.
			if( !m_ShowTopBar )
			{
				ACEUINavigationController.TopBar.Disable( true );
			}
			else
			{
				ACEUINavigationController.TopBar.Enable( true );
				ACEUINavigationController.TopBar.Title = Titel;
				ACEUINavigationController.TopBar.SetLeftItem( m_LeftItem );
				ACEUINavigationController.TopBar.SetRightItem( m_RightItem );
				ACEUINavigationController.TopBar.ShowBackButton( false );
			}
		}
	}

	#endregion

	#region MonoBehaviour

	void Start()
	{
		// Only the first Start that sees an empty table fills it; inactive screens are included
		// because of the true argument.
		if( s_ScreenTable.Count == 0 )
		{
			ACEUIScreen[] screens = ACEApp.Instance.GetComponentsInChildren<ACEUIScreen>( true );
			foreach( ACEUIScreen screen in screens )
			{
				s_ScreenTable.Add( screen.name, screen );
			}
		}

		m_Title.onChanged += OnTitleChanged;

		if( m_IsInitialScreen )
		{
			// Set to correct position
			CachedTransform.localPosition = Vector3.zero;

			// Simulate window transition
			ScreenWillAppear( new ACETransitionParameter( this ) );
			// Fresh parameters built from this screen alone; ScreenDidAppear makes it
			// CurrentScreen.
			ScreenDidAppear( new ACETransitionParameter( this ) );
		}
		else if( m_DisableOnStart && this != CurrentScreen )
		{
			// Other screens disable themselves 0.1 seconds later unless they are already current.
			ACETools.RunAfterDelay( delegate {
				Disable();
			}, 0.1f );
		}
	}

	protected override void OnAwake()
	{
		IsInFocus = m_IsInitialScreen;
	}

	void OnDestroy()
	{
		if( Application.isPlaying )
		{
			m_Title.onChanged -= OnTitleChanged;
		}
	}

	private void OnTitleChanged( string newString, string previousString )
	{
		// TopBar is assigned from outside; while it is null, title changes are ignored.
		if( TopBar != null )
		{
			TopBar.Title = newString;
		}
	}

	#endregion

	public void Enable()
	{
	}

	public void Disable()
	{
	}

	public void Reposition()
	{
		// A zero saved position counts as unset. Example: with GUIWidth 1000 the screen goes to x
		// = -2000.
		if( m_ActualPosition == Vector3.zero )
		{
			m_ActualPosition = new Vector3( -GUIWidth * 2, 0, 0 );
		}

		CachedTransform.localPosition = m_ActualPosition;
	}

	//-------
}

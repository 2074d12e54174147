/*
 * Slides between two UI screens: one moves out and the other moves in with position tweens, and
 * then both screens and any delegates are told. PerformTransition checks the controller-wide lock
 * and this object's own flags, and picks the from and to screens by direction. It then runs
 * OnTransitionStarted at once. OnTransitionEnded follows either in the same call, when the
 * duration is zero, or after a delay equal to the duration. m_PerformingTransition is set in the
 * start step and cleared at the very end of the end step, which blocks a second start of this
 * instance meanwhile. InitializeTransition adds an ACEUIButtonPerformTransition to the trigger
 * button so that button can start this transition.
 */
using System;
using ACE.Extensions.Unity;
using UnityEngine;
using ACE.Navigation;

[ExecuteInEditMode]
public class ACEUINavigationTransition : MonoBehaviour
{
	/// <summary>
	/// Created on first use by the LineRenderer property, which reuses a renderer already on the
	/// object or adds one.
	/// </summary>
	LineRenderer m_LineRenderer = null;
	Vector3 m_LinePositionTail = Vector3.zero;
	Vector3 m_LinePositionHead = Vector3.zero;

	public TransitionStyle m_TransitionStyle = TransitionStyle.HorizontalSlide;
	/// <summary>
	/// A negative value means the controller's default duration is used; see TransitionDuration.
	/// </summary>
	public float m_TransitionDuration = -1.0f;
	public ACEUIScreen m_FromScreen = null;
	public ACEUIScreen m_ToScreen = null;
	/// <summary>
	/// When true, PerformTransition replaces m_FromScreen (forward) or m_ToScreen (backward) with
	/// ACEUIScreen.CurrentScreen before checking validity, and InitializeTransition accepts an
	/// incomplete pair.
	/// </summary>
	public bool m_PerformFromCurrentScreen = false;
	private bool m_PerformingTransition = false;

	/// <summary>
	/// When false, a backward PerformTransition is refused with an error.
	/// </summary>
	public bool m_CanGoBackTo = true;

	public UIButton m_TriggerButton = null;
	public NavigationDirection m_TriggerDirection = NavigationDirection.Forward;
	/// <summary>
	/// Direction of the run in progress, set by PerformTransition and read by the start and end
	/// steps for the slide sign, logging and the delegates.
	/// </summary>
	private NavigationDirection m_CurrentDirection = NavigationDirection.Forward;
	public AnimationOrTween.Trigger m_Trigger = AnimationOrTween.Trigger.OnPointHover;

	public OnTransitionStartedDelegate onTransitionStartedDelegate = null;
	public OnTransitionEndedDelegate onTransitionEndedDelegate = null;

	//-------

	LineRenderer LineRenderer
	{
		get
		{
			// Styling is applied only on first access, when the cached reference is still empty.
			if( m_LineRenderer == null )
			{
				m_LineRenderer = gameObject.GetComponent<LineRenderer>();

				if( m_LineRenderer == null )
				{
					m_LineRenderer = gameObject.AddComponent<LineRenderer>();
				}

				m_LineRenderer.SetWidth( 0.07f, 0.07f );
				m_LineRenderer.SetColors( Color.red, Color.green );
				m_LineRenderer.useWorldSpace = true;
			}

			return m_LineRenderer;
		}
	}

	public float TransitionDuration
	{
		get
		{
			// Examples: m_TransitionDuration -1 returns the controller's duration; 0.3 returns
			// 0.3, unless DebugTransitions is on, which always forces the controller's value.
			return ( m_TransitionDuration < 0.0f || ACEUINavigationController.DebugTransitions ) ? ACEUINavigationController.TransitionDuration : m_TransitionDuration;
		}

		set
		{
			m_TransitionDuration = value;
		}
	}

	//-------

	void OnTransitionStarted( ACEUIScreen fromScreen, ACEUIScreen toScreen, ACETransitionParameter transParams )
	{
		m_PerformingTransition = true;
		// The object is reactivated here because each OnTransitionEnded deactivates it.
		gameObject.SetActive( true );

		toScreen.Enable();

		if( ACEUINavigationController.DebugTransitions )
		{
			Debug.Log( typeof( ACEUINavigationTransition ).Name + ": Transition started " + m_CurrentDirection.ToString() + "\n" + ToString(), gameObject );
		}

		// Forward gives +1 and backward gives -1, so a backward run mirrors the slide.
		int sign = ( m_CurrentDirection == NavigationDirection.Forward ) ? +1 : -1;

		// Configure from window
		fromScreen.transform.localPosition = Vector3.zero;

		// Example: forward with GUIWidth 1000 moves the from screen out to x = -1500, while the to
		// screen starts at +1500 and slides to 0; backward swaps the sides.
		Vector3 endPos = new Vector3( -sign * ACEUIScreen.GUIWidth * 1.5f, 0, 0 );
		TweenPosition tweenPos = TweenPosition.Begin( fromScreen.gameObject, TransitionDuration, endPos );
		tweenPos.method = UITweener.Method.EaseInOut;

		// Configure to window
		toScreen.transform.localPosition = new Vector3( +sign * ACEUIScreen.GUIWidth * 1.5f, 0, 0 );

		endPos = Vector3.zero;
		tweenPos = TweenPosition.Begin( toScreen.gameObject, TransitionDuration, endPos );
		tweenPos.method = UITweener.Method.EaseInOut;

		// Call start delegate
		if( onTransitionStartedDelegate != null )
		{
			// The delegate runs before the screens' will-appear and will-disappear calls, and the
			// incoming screen is notified before the outgoing one.
			onTransitionStartedDelegate( this, transParams, fromScreen, toScreen, m_CurrentDirection, TransitionDuration );
		}

		toScreen.ScreenWillAppear( transParams );
		fromScreen.ScreenWillDisappear( transParams );
	}

	void OnTransitionEnded( ACEUIScreen fromScreen, ACEUIScreen toScreen, ACETransitionParameter transParams )
	{
		// Deactivated after every run; Start also keeps it inactive when the pair is incomplete.
		gameObject.SetActive( false );

		if( ACEUINavigationController.DebugTransitions )
		{
			Debug.Log( typeof( ACEUINavigationTransition ).Name + ": Transition ended " + m_CurrentDirection.ToString() + "\n" + ToString(), gameObject );
		}

		// Call end delegate
		if( onTransitionEndedDelegate != null )
		{
			onTransitionEndedDelegate( this, transParams, fromScreen, toScreen, m_CurrentDirection, TransitionDuration );
		}

		// ScreenDidAppear makes the destination ACEUIScreen.CurrentScreen and gives it focus;
		// ScreenDidDisappear then clears focus on the source.
		toScreen.ScreenDidAppear( transParams );
		fromScreen.ScreenDidDisappear( transParams );

		if( ACEUINavigationController.DisableInactiveScreens )
		{
			// The source screen is disabled only when the controller-wide setting asks for it.
			fromScreen.Disable();
		}

		// Cleared last, so PerformTransition refuses a new start on this instance until every
		// callback above has returned.
		m_PerformingTransition = false;
	}

	public void InitializeTransition()
	{
		// With m_PerformFromCurrentScreen one side is filled in only at perform time, so a missing
		// screen is tolerated here.
		if( !IsValid() && !m_PerformFromCurrentScreen )
		{
			Debug.LogError( "Transition not valid! (" + ToString() + ")", gameObject );
			return;
		}

		// Setup trigger button
		if( m_TriggerButton )
		{
			// The button receives this transition, m_TriggerDirection and m_Trigger.
			SetTransitionTrigger( ref m_TriggerButton, m_TriggerDirection, m_Trigger );
		}
	}

	public void FinalizeTransition()
	{
	}

	private void DrawDebug()
	{
	}

	//-------

	/// <summary>
	/// Performs the transition between both screens.
	/// </summary>
	public void PerformTransition()
	{
		// Each shorter overload forwards to the full one: no bundle, and a duration of -1 that
		// keeps the stored duration.
		PerformTransition( m_TriggerDirection );
	}

	public void PerformTransition( NavigationDirection direction )
	{
		PerformTransition( direction, null );
	}

	public void PerformTransition( NavigationDirection direction, float duration )
	{
		PerformTransition( direction, null, duration );
	}

	public void PerformTransition( NavigationDirection direction, ACEBundle bundle, float duration = -1.0f )
	{
		// Only one transition may run across the whole controller; this instance's own flag is
		// checked further down.
		if( ACEUINavigationController.IsPerformingTransition )
		{
			Debug.LogWarning( "Can't start transition '" + name + "'! Transition '" + ACEUINavigationController.CurrentTransition.name + "' is already being performed!", gameObject );
			return;
		}

		if( m_PerformFromCurrentScreen )
		{
			if( direction == NavigationDirection.Forward )
			{
				// In both directions the current screen becomes the side being left, because
				// GetScreenFrom(Backward) returns m_ToScreen.
				m_FromScreen = ACEUIScreen.CurrentScreen;
			}

			if( direction == NavigationDirection.Backward )
			{
				m_ToScreen = ACEUIScreen.CurrentScreen;
			}
		}

		// Validity is checked after the current-screen substitution, so that substitution can
		// complete a pair or leave it incomplete.
		if( !IsValid() )
		{
			Debug.LogError( "This transition is not valid and can not be performed!\n", gameObject );
			return;
		}

		if( m_PerformingTransition )
		{
			Debug.LogError( "This transition is already being performed and can not be started yet!\n", gameObject );
			return;
		}

		if( !m_CanGoBackTo && direction == NavigationDirection.Backward )
		{
			Debug.LogError( "This transition does not allow backward transition!\n", gameObject );
			return;
		}

		// Get correct screens
		m_CurrentDirection = direction;
		// Backward swaps the roles: from is m_ToScreen and to is m_FromScreen.
		ACEUIScreen fromScreen = GetScreenFrom( m_CurrentDirection );
		ACEUIScreen toScreen = GetScreenTo( m_CurrentDirection );

		if( duration >= 0.0f )
		{
			// A non-negative duration is stored, so it also applies to later calls that pass none;
			// passing 0 makes those later runs instant too.
			TransitionDuration = duration;
		}

		// A duration of 0 makes the end step run synchronously inside this call, with no tween
		// wait.
		bool usingTransition = TransitionDuration > 0.0f;

		ACETransitionParameter transParams = new ACETransitionParameter( usingTransition, direction, bundle, fromScreen, toScreen );

		OnTransitionStarted( fromScreen, toScreen, transParams );

		if( usingTransition )
		{
			// Delay with transition time
			ACETools.RunAfterDelay( delegate {
				OnTransitionEnded( fromScreen, toScreen, transParams );
			}, TransitionDuration );
		}
		else
		{
			OnTransitionEnded( fromScreen, toScreen, transParams );
		}
	}

	//-------

	public bool IsValid()
	{
		// Uses Unity's object-to-bool conversion, so an unassigned or destroyed screen counts as
		// missing.
		return ( m_FromScreen && m_ToScreen );
	}

	public bool HasInitialScreen()
	{
		return IsValid() && ( m_FromScreen.m_IsInitialScreen || m_ToScreen.m_IsInitialScreen );
	}

	public bool HasFocusedScreen()
	{
		return IsValid() && ( m_FromScreen.IsInFocus || m_ToScreen.IsInFocus );
	}

	public ACEUIScreen GetInitialScreen()
	{
		if( !HasInitialScreen() )
		{
			Debug.LogError( "Transition '" + gameObject.name + "' doesn't have the initial window!", gameObject );
			return null;
		}

		// When both screens are flagged as initial, the from screen is returned.
		return m_FromScreen.m_IsInitialScreen ? m_FromScreen : m_ToScreen;
	}

	public ACEUIScreen GetScreenFocused()
	{
		if( !HasFocusedScreen() )
		{
			Debug.LogError( "Transition '" + gameObject.name + "' doesn't have a window in focus!", gameObject );
			return null;
		}

		// When both screens report focus, the from screen is returned.
		return m_FromScreen.IsInFocus ? m_FromScreen : m_ToScreen;
	}

	public ACEUIScreen GetScreenFrom( NavigationDirection direction )
	{
		return ( direction == NavigationDirection.Forward ) ? m_FromScreen : m_ToScreen;
	}

	public ACEUIScreen GetScreenTo( NavigationDirection direction )
	{
		return ( direction == NavigationDirection.Backward ) ? m_FromScreen : m_ToScreen;
	}

	public void SetTransitionTrigger( ref UIButton button, NavigationDirection direction, AnimationOrTween.Trigger trigger )
	{
		// An existing component is reused, so repeated calls do not stack; the last call's
		// settings win.
		ACEUIButtonPerformTransition performTrans = button.gameObject.GetComponent<ACEUIButtonPerformTransition>();

		if( performTrans == null )
		{
			performTrans = button.gameObject.AddComponent<ACEUIButtonPerformTransition>();
		}

		performTrans.transition = this;
		performTrans.trigger = trigger;
		performTrans.direction = direction;
	}

	public void RemoveTransitionTrigger( ref UIButton button )
	{
		ACEUIButtonPerformTransition performTrans = null;

		if( button )
		{
			performTrans = button.gameObject.GetComponent<ACEUIButtonPerformTransition>();
		}

		if( performTrans )
		{
			NGUITools.Destroy( performTrans );
		}
	}

	//-------

	void Start()
	{
		if( Application.isPlaying )
		{
			// In play mode the object stays active only with both screens assigned, and the debug
			// line is hidden; edit mode leaves both alone.
			gameObject.SetActive( IsValid() );
			LineRenderer.enabled = false;
		}
	}

	//-------

	/// <summary>
	/// Overrides the text representation of the transition.
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/> representation of the current instance.
	/// </returns>
	public override string ToString()
	{
		string fromName = m_FromScreen ? m_FromScreen.name : "None";
		string toName = m_ToScreen ? m_ToScreen.name : "None";
		// Example output: "(Trans) |Menu| -> |None|" when only the from screen is set.
		return "(Trans) |" + fromName + "| -> |" + toName + "|";
	}

	//-------
}

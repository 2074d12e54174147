/*
 * Plays one Animator state on request and watches it each frame until it ends, then undoes the
 * side effects. PlayAnimation enables the component so that Update runs. Update waits three frames
 * and then calls Stop once IsPlaying turns false. During playback it can switch off UI
 * constraints, switch off the UI camera to block input, and raise the frame rate through ACEApp.
 * Stop reverses each of these, disables the component and then invokes the stored callback.
 */
using System;
using ACE.Extensions.Unity;
using ACE.Extensions;
using UnityEngine;

public class ACEUIPlayAnimation : ACEMonoBehaviour
{
	[SerializeField]
	string m_StateName = String.Empty;
	[SerializeField]
	bool m_IgnoreIfPlaying = true;
	[SerializeField]
	Animator m_Animator;

	[SerializeField]
	bool m_DisableConstraintsWhilePlaying = true;
	[SerializeField]
	bool m_DisableInputWhilePlaying = true;

	[SerializeField]
	bool m_EnableGameObjectOnStart = true;
	[SerializeField]
	bool m_DisableGameObjectOnComplete;

	[SerializeField]
	bool m_PlayOnStart;

	/// <summary>
	/// Frames counted since PlayAnimation; the finish check only begins on the fourth Update.
	/// </summary>
	int m_SkippedFrames;

	//-------

	Action m_OnFinished;

	UICamera Camera
	{
		get
		{
			return ACEApp.UICamera;
		}
	}

	public bool IsPlaying
	{
		get
		{
			if( !enabled )
			{
				return false;
			}

			if( m_Animator != null )
			{
				AnimatorStateInfo stateInfo = m_Animator.GetCurrentAnimatorStateInfo( 0 );
				// normalizedTime beyond 1 clamps to 1 and counts as finished. Example: 1.4 gives
				// not playing, and 0.6 gives playing. Layer 0 is the only layer checked.
				float percent = Mathf.Clamp01( stateInfo.normalizedTime );
				if( percent == 1 )
				{
					return false;
				}

				return true;
			}

			return false;
		}
	}

	//-------

	public void PlayAnimationInspector()
	{
		PlayAnimation( null );
	}

	public void PlayAnimation( Action onFinished = null )
	{
		string animationState = m_StateName;

		// A call ignored here also discards onFinished; the earlier callback is kept.
		if( m_IgnoreIfPlaying && IsPlaying )
		{
			return;
		}

		if( m_EnableGameObjectOnStart && !CachedGameObject.activeSelf )
		{
			CachedGameObject.SetActive( true );
		}

		if( m_DisableConstraintsWhilePlaying )
		{
			ACEUIConstraintHandler.SetConstraintsEnabled( m_Animator.gameObject, false, true );
		}

		m_Animator.enabled = true;
		m_Animator.Play( animationState, 0, 0.0f );

		if( m_DisableInputWhilePlaying )
		{
			Camera.enabled = false;
		}

		enabled = true;

		m_SkippedFrames = 0;

		// Paired with DecreaseFramerate in Stop, passing this as the key.
		ACEApp.IncreaseFramerate( this );

		// Only one callback is held; a later PlayAnimation replaces it.
		m_OnFinished = onFinished;
	}

	public void Stop()
	{
		m_Animator.enabled = false;

		if( m_DisableInputWhilePlaying )
		{
			Camera.enabled = true;
		}

		if( m_DisableGameObjectOnComplete )
		{
			CachedGameObject.SetActive( false );
		}

		if( m_DisableConstraintsWhilePlaying )
		{
			ACEUIConstraintHandler.SetConstraintsEnabled( m_Animator.gameObject, true, true );
		}

		ACEApp.DecreaseFramerate( this );

		enabled = false;

		if( m_OnFinished != null )
		{
			m_OnFinished();
		}
	}

	//-------

	private void OnDisable()
	{
		if( !Application.isPlaying )
		{
			return;
		}

		if( IsPlaying )
		{
			Stop();
		}
	}

	protected override void OnAwake()
	{
		base.OnAwake();

		// Starts disabled so that Update does nothing until PlayAnimation enables it.
		enabled = false;
	}

	void Start()
	{
		if( m_PlayOnStart )
		{
			PlayAnimation();
		}
	}

	void Update()
	{
		if( m_SkippedFrames < 3 )
		{
			++m_SkippedFrames;
			return;
		}

		// Stop disables the component, so it runs once per playback.
		if( !IsPlaying && enabled )
		{
			Stop();
		}
	}

	//-------
}

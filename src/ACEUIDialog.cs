/*
 * Base class for dialogs that are shown and dismissed through the ACEDialogManager singleton. Show
 * stores an optional callback and hands the dialog to the manager. The four IDialog lifecycle
 * methods broadcast matching OnDialog… messages through the dialog's hierarchy and raise the
 * matching C# events. OnWillAppear clears and OnDidDismiss sets the dismissed flag that Dismiss
 * checks. Dismiss asks the manager to remove the dialog, then reports the pressed button's index,
 * or -1, to the Show callback and to the overridable OnDismissed.
 */
using System;
using UnityEngine;

public abstract class ACEUIDialog : ACEMonoBehaviour, IDialog, IHideable
{
	public event Action<ACEUIDialog>		onWillAppear;
	public event Action<ACEUIDialog>		onDidAppear;
	public event Action<ACEUIDialog>		onWillDismiss;
	public event Action<ACEUIDialog>		onDidDismiss;

	public 	  delegate void OnDialogDismissed(ACEUIDialog dialog, int buttonIndex);
	
	protected OnDialogDismissed				onDialogDismissed;

	[SerializeField]
	private bool							m_CanBeForceDismissed	= true;
	[SerializeField]
	private bool                            m_RequiresInternet;
	[SerializeField]
	private bool                            m_DismissNow;
	[SerializeField]
	private bool                            m_IsReuseable;
	[SerializeField]
	private bool							m_BlocksInput			= true;
	[SerializeField]
	private bool							m_FadeBackground		= true;
	[SerializeField]
	private float							m_AutodismissAfterDelay;

	private UIWidget						m_Widget;
	
	public UIWidget Widget
	{
		get
		{
			// Looked up lazily and cached; if no UIWidget is found, the lookup is repeated on the
			// next access.
			if (m_Widget == null)
				m_Widget = CachedGameObject.GetComponent<UIWidget>();

			return m_Widget;
		}
	}

	public bool IsDismissable
	{
		// A reusable dialog is never force-dismissable, whatever m_CanBeForceDismissed holds.
		get { return m_CanBeForceDismissed && !IsReusable; }
		protected set { m_CanBeForceDismissed = value; }
	}

	public bool IsReusable
	{
		get { return m_IsReuseable; }
	}

	public bool BlocksInput
	{
		get { return m_BlocksInput; }
		protected set { m_BlocksInput = value; }
	}

	public bool RequiresInternet
	{
		get { return m_RequiresInternet; }
		protected set { m_RequiresInternet = value; }
	}

	public bool FadesBackground
	{
		get { return m_FadeBackground; }
		protected set { m_FadeBackground = value; }
	}

	//---------------------------------------------------------

	private bool 							m_IsDismissed = true;

	//-Virtuals---------------------------------------------------------------------------------------------------------

	public virtual void Show(OnDialogDismissed onDismiss = null)
	{
		// Each Show replaces any earlier callback, including with null.
		onDialogDismissed = onDismiss;
		ACEMonoSingleton <ACEDialogManager>.Instance.ShowDialog( this );
	}

	public virtual void Dismiss(ACEUIDialogDismissButton dismissButton = null)
	{
		// The dismissed flag starts true and is cleared only in OnWillAppear, so calling Dismiss
		// on a dialog that has not begun appearing, or after OnDidDismiss, does nothing.
		if (m_IsDismissed)
			return;

		ACEMonoSingleton <ACEDialogManager>.Instance.DismissDialog( this );

		// -1 stands for a dismissal without a button, such as the auto-dismiss timer or a plain
		// Dismiss() call.
		var buttonIndex = dismissButton != null ? dismissButton.ButtonIndex : -1;

		if (onDialogDismissed != null)
			onDialogDismissed(this, buttonIndex);

		OnDismissed(this, buttonIndex);
	}

	protected virtual void OnDismissed(ACEUIDialog dialog, int buttonIndex)
	{
	}

	//-IDialog-Interface------------------------------------------------------------------------------------------------

	public virtual void OnWillAppear()
	{
		m_IsDismissed = false;

		// DontRequireReceiver lets objects without a handler ignore the message; dismiss buttons
		// use these messages to switch their colliders.
		CachedGameObject.BroadcastMessage("OnDialogWillAppear", SendMessageOptions.DontRequireReceiver);

		if (onWillAppear != null)
			onWillAppear(this);
	}

	public virtual void OnDidAppear()
	{
		CachedGameObject.BroadcastMessage("OnDialogDidAppear", SendMessageOptions.DontRequireReceiver);

		if (onDidAppear != null)
			onDidAppear(this);

		// A positive delay schedules a buttonless Dismiss; zero or a negative value turns
		// auto-dismiss off.
		if (m_AutodismissAfterDelay > 0)
			ACETools.RunAfterDelay( () => Dismiss(), m_AutodismissAfterDelay );
	}

	public virtual void OnWillDismiss()
	{
		CachedGameObject.BroadcastMessage("OnDialogWillDismiss", SendMessageOptions.DontRequireReceiver);

		if (onWillDismiss != null)
			onWillDismiss(this);
	}

	public virtual void OnDidDismiss()
	{
		m_IsDismissed = true;

		CachedGameObject.BroadcastMessage("OnDialogDidDismiss", SendMessageOptions.DontRequireReceiver);

		if (onDidDismiss != null)
			onDidDismiss(this);
	}
}

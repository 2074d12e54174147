/*
 * A button that dismisses its ancestor dialog when clicked, passing itself so the dialog can
 * report its ButtonIndex. It finds the dialog in Start and disables itself if there is none. It
 * switches its BoxCollider on when the dialog reports it has appeared and off when the dialog
 * begins dismissing.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
[RequireComponent(typeof(BoxCollider))]
public class ACEUIDialogDismissButton : ACEMonoBehaviour
{
	[SerializeField]
	private int						m_ButtonIndex = -1;
	
	private ACEUIDialog 			m_Dialog;
	private UILabel					m_Label;
	private BoxCollider				m_BoxCollider;
	
	public string Title
	{
		get { return m_Label != null ? m_Label.text : string.Empty; }
		set { if (m_Label != null) m_Label.text = value; }
	}

	public int ButtonIndex
	{
		get { return m_ButtonIndex; }
		set { m_ButtonIndex = value; }
	}
	
	public void Enabled (bool enabled)
	{
		m_BoxCollider.enabled = enabled;
	}
	
	protected override void OnAwake()
	{
		// The label is searched in this object and its children; without one, Title reads as empty
		// and ignores writes.
		m_Label = CachedGameObject.GetComponentInChildren<UILabel>();
		m_BoxCollider = CachedGameObject.GetComponent<BoxCollider>();
	}

	void Start ()
	{
		m_Dialog = NGUITools.FindInParents<ACEUIDialog>( gameObject );
		
		if (m_Dialog == null)
		{
			Debug.LogError(typeof(ACEUIDialogDismissButton).Name + " must be place on a button under a " + typeof(ACEUIDialog).Name + "! Disabling...", gameObject);
			enabled = false;
			return;
		}
	}
	
	void OnClick()
	{
		if (m_Dialog)
		{
			m_Dialog.Dismiss( this );
		}
		else
		{
			Debug.LogError("There was no " + typeof(ACEUIDialog).Name + " to dismiss!", this);
		}
	}
	
	void OnDialogWillAppear()
	{
	}
	
	void OnDialogDidAppear()
	{
		Enabled(true);
	}
	
	void OnDialogWillDismiss()
	{
		Enabled(false);
    }
	
	void OnDialogDidDismiss()
	{
	}
}

/*
 * Start wires OnPress to either the app-wide press event or this object's UIButton onClick, and
 * OnPress filters on release, clip and hovered button before playing.
 */
using ACE.Extensions.CSharp;
using ACE.Extensions.Unity;
using UnityEngine;

public class ACEUIPlaySound : ACEMonoBehaviour
{
	[SerializeField]
	private bool m_IsGlobal;

	[SerializeField]
	private AudioClip m_AudioClip;

	public bool IsGlobal
	{
		get { return m_IsGlobal; }
	}

	public AudioClip AudioClip
	{
		get { return m_AudioClip; }
	}

	void Start()
	{
		if (m_IsGlobal)
		{
			ACEApp.onPress += OnPress;
		}
		else
		{
			EventDelegate.Add(CachedGameObject.GetOrAddComponent<UIButton>().onClick, () =>
			{
				// onClick carries no press state, so false is passed to get past the release
				// check.
				OnPress(false);
			});
		}
	}

	void OnDestroy()
	{
		if (m_IsGlobal)
		{
			ACEApp.onPress -= OnPress;
		}
	}

	void OnPress(bool isPressed)
	{
		var hoveredObject = UICamera.hoveredObject;
		var aceUIPlaySound = hoveredObject != null ? hoveredObject.GetComponent<ACEUIPlaySound>() : null;
		if (isPressed) return;
		if (m_AudioClip == null) return;
		if (hoveredObject == null || hoveredObject.GetComponent<UIButton>() == null) return;
		// Avoids a second playback when the hovered button has its own instance.
		if (m_IsGlobal && aceUIPlaySound != null) return;
		ACEAudio.PlayEffect(m_AudioClip);
	}
}

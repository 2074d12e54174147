/*
 * Drives one shared title bar: it sets the title text, shows or hides a back button, and places
 * one item on each of a left and a right hook. Before a slot takes a new item, the old one is
 * handed back to its RealParent. Callers share one loading indicator through the static IsLoading
 * setter, which counts their requests. Disable hides the bar through the widget's alpha and clears
 * both slots; Enable shows it again.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class ACEUITopBar : ACEMonoSingleton<ACEUITopBar> {

	[SerializeField] UILabel m_Label					= null;
	public	UIButton m_BackButton			= null;
	[SerializeField] UISprite m_Background	= null;
	[SerializeField] [ACEIgnore] ACEUITopBarItem m_LeftItem	= null;
	[SerializeField] [ACEIgnore] ACEUITopBarItem m_RightItem	= null;
	[SerializeField] [ACEIgnore] GameObject m_LoadingItem	= null;

	UIWidget m_Widget;
	bool m_IsLoading;
	/// <summary>
	/// Counts the IsLoading = true requests that are still open; it never goes below zero.
	/// </summary>
	int m_LoadingCounter;
	
	public string Title
	{
		get => m_Label.text;
		set => m_Label.text = value;
	}
	
	public static bool IsLoading
	{
		get => Instance.m_IsLoading;
		// Each true adds one request and each false removes one. For example, true, true, false
		// leaves the counter at 1, so the indicator stays on until a second false. A false at zero
		// is ignored.
		set
		{
			if(Instance.m_LoadingItem == null)
			{
				Debug.LogWarning("No loadingItem set!", Instance);
				return;
			}
			if(value)
			{
				if(Instance.m_LoadingCounter == 0)
				{
					Instance.m_LoadingItem.SetActive(true);
				}
				Instance.m_LoadingCounter++;
			}
			else
			{
				if(Instance.m_LoadingCounter > 0)
				{
					Instance.m_LoadingCounter--;
				}
				Instance.m_LoadingItem.SetActive(Instance.m_LoadingCounter > 0);
			}
			Instance.m_IsLoading = Instance.m_LoadingCounter > 0;
		}
	}

	public UIWidget Widget
	{
		get
		{
			// Fetched on first access and cached, so later reads skip GetComponent.
			if(m_Widget == null)
			{
				m_Widget = CachedGameObject.GetComponent<UIWidget>();
			}
			return m_Widget;
		}
	}
	
	public Transform m_LeftHook;
	public Transform m_RightHook;
	
	public void Enable(bool enableBackground=true)
	{
		Widget.alpha = 1;
		if(enableBackground)
		{
			m_Background.enabled = true;
		}
	}
	
	public void Disable(bool disableBackground=false)
	{
		// Hides the bar by alpha instead of turning off the GameObject, so its components keep
		// running.
		Widget.alpha = 0;
		if(disableBackground)
		{
			m_Background.enabled = false;
		}
		ClearLeftItems();
		ClearRightItems();
	}

	public void ShowBackButton(bool show)
	{
		m_BackButton.gameObject.SetActive(show);
	}
	
	public void SetLeftItem(ACEUITopBarItem item)
	{
		ClearLeftItems();
		// A null or disabled item leaves the slot empty, since the old item has already been
		// cleared.
		if(item == null || !item.enabled)
		{
			return;
		}
		item.gameObject.SetActive(true);
		m_LeftItem = item;
		m_LeftItem.SetParent(m_LeftHook.transform);
		m_LeftItem.transform.localPosition = Vector3.back;
		// A left item takes the back button's place, so the button is hidden.
		ShowBackButton(false);
	}
	
	public void SetRightItem(ACEUITopBarItem item)
	{
		ClearRightItems();
		if(item == null || !item.enabled)
		{
			return;
		}
		m_RightItem = item;
		m_RightItem.SetParent(m_RightHook.transform);
		m_RightItem.transform.localPosition = Vector3.back;
		item.gameObject.SetActive(true);
	}
	
	void ClearLeftItems()
	{
		if(m_LeftItem != null)
		{
			// Turns the item off and moves it back under its RealParent, so it can be set again
			// later.
			m_LeftItem.gameObject.SetActive(false);
			if(m_LeftItem.RealParent != null)
			{
				m_LeftItem.transform.parent = m_LeftItem.RealParent;
			}
			else
			{
				Debug.LogError("Left item ("+m_LeftItem.name+") has no real parent!", m_LeftItem);
			}
			m_LeftItem = null;
		}
	}
	
	void ClearRightItems()
	{
		if(m_RightItem != null)
		{
			m_RightItem.gameObject.SetActive(false);
			if(m_RightItem.RealParent != null)
			{
				m_RightItem.transform.parent = m_RightItem.RealParent;
			}
			else
			{
				Debug.LogError("Right item ("+m_RightItem.name+") has no real parent!", m_RightItem);
			}
			m_RightItem = null;
		}
	}

	protected override void OnAwake ()
	{
		base.OnAwake ();
	}
}

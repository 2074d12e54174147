/*
 * Abstract base for a horizontal tab bar that gathers ACEUITabItem children, turns their clicks
 * into a single selection and lays them out in equal slots across its own box collider. OnAwake
 * collects the items, subscribes to clicks in play mode and selects the item at m_SelectedTab. A
 * click goes to InternalOnTabItemClicked, which updates SelectedTabItem and then calls the
 * subclass hook OnTabItemSelected with the new and previous items.
 */
using System;
using System.Collections.Generic;
using ACE.Extensions.Unity;
using UnityEngine;

[ExecuteInEditMode]
public abstract class ACEUITabBar : ACEMonoBehaviour
{
	[SerializeField]
	protected bool m_SelectWhileInEditor = true;

	[SerializeField]
	int m_SelectedTab = 0;

	/// <summary>
	/// Expected item count: OnAwake logs an error when the found items differ, and Reposition
	/// divides the width by it.
	/// </summary>
	[SerializeField]
	int m_NrOfTabs = 3;

	[SerializeField]
	UIAtlas m_Atlas;

	[SerializeField]
	UIFont m_Font;

	[SerializeField]
	string m_TabSelectedSpriteName = string.Empty;

	[SerializeField]
	string m_TabUnselectedSpriteName = string.Empty;

	[SerializeField]
	int m_Depth = 10;

	[SerializeField]
	bool m_ReloadWidgets;

	List<ACEUITabItem> m_TabItemsList = new List<ACEUITabItem>();

	public Action<ACEUITabItem> onTabItemClicked;

	protected abstract void OnTabItemSelected( ACEUITabItem tabItem, ACEUITabItem previousTabItem );

	int m_PreviousItemCount = -1;
	ACEUITabItem m_SelectedTabItem;

	protected abstract void OnCountChanged( int count );

	BoxCollider m_BoxCollider;

	ACEUITabItem[] m_TabItems;

	public int TabItemsCount
	{
		get { return m_NrOfTabs; }
	}

	public BoxCollider CachedBoxCollider
	{
		get
		{
			if( m_BoxCollider == null )
			{
				m_BoxCollider = CachedGameObject.GetComponent<BoxCollider>();

				if( m_BoxCollider == null )
				{
					m_BoxCollider = NGUITools.AddWidgetCollider( CachedGameObject );
				}

				// The collider is disabled when first fetched; Reposition uses only its size,
				// bounds and center.
				m_BoxCollider.enabled = false;
			}

			return m_BoxCollider;
		}
	}

	public ACEUITabItem SelectedTabItem
	{
		get
		{
			return m_SelectedTabItem;
		}

		set
		{
			ACEUITabItem prev = m_SelectedTabItem;
			m_SelectedTabItem = value;

			// The old item is deselected before the new one is selected; the assigned value must
			// not be null.
			if( prev != null )
			{
				prev.OnDeselected();
			}

			m_SelectedTabItem.OnSelected();
		}
	}

	protected ACEUITabItem[] TabItems
	{
		get
		{
			// The children are queried again whenever the child count differs from
			// m_PreviousItemCount.
			if( CachedTransform.childCount != m_PreviousItemCount )
			{
				m_TabItems = CachedGameObject.GetComponentsInChildren<ACEUITabItem>( true );
			}

			return m_TabItems;
		}
	}

	public void EnableInput( bool enabled )
	{
		foreach( ACEUITabItem tabItem in TabItems )
		{
			tabItem.CachedBoxCollider.enabled = enabled;
		}
	}

	protected override void OnAwake()
	{
		m_TabItemsList.Clear();

		foreach( ACEUITabItem tabItem in TabItems )
		{
			if( Application.isPlaying )
			{
				tabItem.onClicked += InternalOnTabItemClicked;
			}
			m_TabItemsList.Add( tabItem );
		}

		if( m_TabItemsList.Count > 0 )
		{
			// m_SelectedTab must lie in [0, item count), or indexing the list throws.
			SelectedTabItem = m_TabItemsList[m_SelectedTab];
			OnTabItemSelected( SelectedTabItem, null );
		}

		if( m_TabItemsList.Count != m_NrOfTabs )
		{
			Debug.LogError( "Nr of tabs not correct!", this );
		}
	}

	void InternalOnTabItemClicked( ACEUITabItem tabItem )
	{
		// Clicking the tab that is already selected does nothing.
		if( tabItem == m_SelectedTabItem )
		{
			return;
		}

		ACEUITabItem prevTabItem = SelectedTabItem;
		SelectedTabItem = tabItem;

		OnTabItemSelected( m_SelectedTabItem, prevTabItem );
	}

	void Reposition()
	{
		BoxCollider ownBoxCollider = CachedBoxCollider;

		// Example with unit scale: width 300 and 3 tabs give 100-wide slots, and the first center
		// is -150 + 50 = -100, then 0 and 100, all shifted by the collider center.
		Vector3 itemSize = new Vector3( ownBoxCollider.size.x / m_NrOfTabs, ownBoxCollider.size.y, 1 );
		Vector3 startPos = new Vector3( -ownBoxCollider.bounds.extents.x + ( itemSize.x * 0.5f ), 0, 0 );
		startPos += ownBoxCollider.center;

		foreach( ACEUITabItem tabItem in m_TabItemsList )
		{
			tabItem.CachedBoxCollider.size = itemSize;
			tabItem.CachedTransform.localPosition = startPos;
			startPos.x += itemSize.x;
		}
	}

	ACEUITabItem CreateTab( int index )
	{
		// Unlike OnAwake, this subscribes to clicks even outside play mode.
		ACEUITabItem tabItem = CachedGameObject.AddChild<ACEUITabItem>( "Tab" + index );
		tabItem.onClicked += InternalOnTabItemClicked;
		tabItem.TabIndex = index;

		return tabItem;
	}

	void OnDestroy()
	{
		// Unsubscribes the click handler from every collected item so no handler outlives the bar.
		foreach( ACEUITabItem tabItem in m_TabItemsList )
		{
			tabItem.onClicked -= InternalOnTabItemClicked;
		}

		m_TabItemsList.Clear();
	}
}

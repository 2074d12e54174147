/*
 * Base class that lazily caches its GameObject, Transform, runtime type and type name. It also
 * seals Unity's Awake, so subclasses put their startup code in OnAwake instead.
 */
using System;
using UnityEngine;

public abstract class ACEMonoBehaviour : ACEBaseMonoBehaviour
{
	#region Private vars
	private GameObject m_GO;
	private Transform m_Trans;
	private string m_ClassName;
	private Type m_ClassType;
	#endregion

	#region Properties
	public GameObject CachedGameObject
	{
		get
		{
			// The check uses Unity's object truth test, so a destroyed reference also counts as
			// unset and is fetched again.
			if (!m_GO)
			{
				m_GO = this.gameObject;
			}
			return m_GO;
		}
	}

	public Transform CachedTransform
	{
		get
		{
			if (!m_Trans)
			{
				m_Trans = this.transform;
			}
			return m_Trans;
		}
	}

	public Type ClassType
	{
		get
		{
			if (this.m_ClassType == null)
			{
				this.m_ClassType = GetType();
			}
			return this.m_ClassType;
		}
	}

	public string ClassName
	{
		get
		{
			if (this.m_ClassName == null)
			{
				// Goes through ClassType so that both caches are filled together.
				this.m_ClassType = ClassType;
				this.m_ClassName = this.m_ClassType.Name;
			}
			return this.m_ClassName;
		}
	}
	#endregion

	#region Methods
	protected sealed override void Awake()
	{
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}
	#endregion

	#region Public methods
	public void EnableGO()
	{
		this.CachedGameObject.SetActive(true);
	}
	public void DisableGO()
	{
		this.CachedGameObject.SetActive(false);
	}
	#endregion
}

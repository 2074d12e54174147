using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;


[ExecuteInEditMode]
public abstract class ACESetting<T> : ACEMonoSingleton<T>, IStorable where T : ACESetting<T>
{
	#region Delegates
	public delegate void OnPropertyChanged(string property, object newValue);
	#endregion


	/// <summary>
	/// Protected constructor, prevent anyone (but inheritors) to instantiate this class.
	/// For singleton behaviour inherit from ACEMonoSingleton.
	/// </summary>
	protected ACESetting() { }


	/// <summary>
	/// On property changed event table for quick lookup.
	/// </summary>
	private Dictionary<string, OnPropertyChanged> m_ListenersTable = new Dictionary<string, OnPropertyChanged>();

	/// <summary>
	/// List of properties that wants their value saved.
	/// </summary>
	private List<PropertyInfo> m_PropertiesSaved;

	/// <summary>
	/// Used to say if the setting is properly setup and ready to use.
	/// </summary>
	private bool m_IsSetup = false;


	/// <summary>
	/// Get the instance of this setting, default settings will be used if none has been specified.
	/// </summary>
	public static T Instance
	{
	get { return ACEMonoSingleton<T>.Instance; }
	}


	/// <summary>
	/// Check if this setting contains a property with the given name.
	/// Only properties marked with the ACESettingAttribute will be considered valid!
	/// </summary>
	/// <param name="propertyName">The name of the property, case-sensitive!</param>
	/// <returns></returns>
	public bool HasProperty(string propertyName)
	{
		if(!m_IsSetup) {SetupProperties();}
		return m_ListenersTable.ContainsKey(propertyName);
	}


	/// <summary>
	/// Register for when a property update. Only public properties marked with the ACESettingAttribute will be considered valid! 
	/// </summary>
	/// <param name="propertyName">The name of the property, case-sensitive!</param>
	/// <param name="callback">The callback method to call for listener.</param>
	/// <param name="callOnce">If the delegate should be invoked once on registation.</param>
	public void RegisterListener(string propertyName, OnPropertyChanged callback, bool callOnce = false)
	{
		if(!HasProperty(propertyName))
		{
			Debug.LogError("Can't register listener, class '" + ClassName+ "' has no property named '" + propertyName + "'");
			return;
		}

		m_ListenersTable[propertyName] += callback;
		if(callOnce && callback != null)
		{
			callback(propertyName, GetValue(propertyName));
		}
	}

	/// <summary>
	/// Unregister listener for a property update.
	/// </summary>
	/// <param name="propertyName">The name of the property, case-sensitive!</param>
	/// <param name="callback">The callback method to remove for listener.</param>
	public void UnregisterListener(string propertyName, OnPropertyChanged callback)
	{
		if(!HasProperty(propertyName))
		{
			Debug.LogError("Can't unregister listener, class '" + ClassName+ "' has no property named '" + propertyName + "'");
			return;
		}

		m_ListenersTable[propertyName] -= callback;
	}


	protected override void OnAwake()
	{
		base.OnAwake();
		this.SetupProperties();

		if(!Application.isPlaying) {return;}
		ACEStorage.RegisterSavingListener(OnSave);
		ACEStorage.RegisterLoadedListener(OnLoad);
	}


	/// <summary>
	/// Setup properties, call this method to make sure that the database is correct.
	/// It will NOT overwrite existing values (to preserve inspector changes) but add new and remove obsolete properties
	/// </summary>
	private void SetupProperties()
	{
		if (m_IsSetup) {return;}

		m_PropertiesSaved = ACEReflectionUtil.GetProperties<ACESettingAttribute>(this, 
		attribute => 
		{
			ACESettingAttribute param = (ACESettingAttribute) attribute;
			return param.IsPersistant;
		});

		List<PropertyInfo> properties = ACEReflectionUtil.GetProperties<ACESettingAttribute>(this);

		// Remove obsolete properties
		m_ListenersTable.Clear();

		// Add properties (and create keys for notify listeners, OH YAH!)
		foreach (var property in properties)
		{
			m_ListenersTable.Add(property.Name, null);
		}

		m_IsSetup = true;
	}

	/// <summary>
	/// Get the value of a property, will return null if property does not exist.
	/// </summary>
	/// <param name="propertyName">Name of property!</param>
	/// <returns>Property value, or null if property doesn't exist!</returns>
	private object GetValue(string propertyName)
	{
		if(!HasProperty(propertyName))
		{
			Debug.LogError("Can't get value for property " + propertyName + ", it doesn't exist in class '" + ClassName + "'!");
			return null;
		}

		return this.GetType().GetProperty(propertyName).GetValue(this, null);
	}


	/// <summary>
	/// Notify a property listeners of a property change.
	/// </summary>
	/// <param name="propertyName">Name of property that has changed</param>
	/// <param name="oldValue">Value the property had before</param>
	/// <param name="newValue">Value the property has now</param>
	private void NotifyPropertyChanged(string propertyName, object oldValue, object newValue)
	{
		if(!HasProperty(propertyName))
		{
			Debug.LogError("Class '" + this.ClassName + "' does not contain a property named '" + propertyName + "'!");
			return;
		}

		OnPropertyChanged callbackList = m_ListenersTable[propertyName];
		if(callbackList != null)
		{
			callbackList(propertyName, newValue);
		}
	}

	/// <summary>
	/// Called to set the value of a property it's underlying field.
	/// This is utility method to more easily implement nofication callbacks and it's prefered to just call set value.
	/// </summary>
	protected void SetPropertyField<T2>(string propertyName, ref T2 field, T2 newValue)
	{
		if(!EqualityComparer<T2>.Default.Equals(field, newValue))
		{
			T2 oldValue = field;
			field = newValue;
			this.NotifyPropertyChanged(propertyName, oldValue, newValue);
		}
	}


	public void OnSave(string filename)
	{
		foreach (var property in m_PropertiesSaved)
		{
			object value = property.GetValue(this, null);
			if(value == null)
			{
				continue;
			}

			// simple using the storage system
			ACEStorage.SetValue(JsonConvert.SerializeObject(value), property.Name, this);
		}
	}


	public void OnLoad(string filename)
	{
		string value = null;
		foreach (var property in m_PropertiesSaved)
		{
			if(!ACEStorage.GetValue(property.Name, this, out value)) 
			{
				continue;
			}

			if(value == null)
			{
				continue;
			}

			// set value
			try
			{
				property.SetValue(this, JsonConvert.DeserializeObject(value, property.PropertyType), null);
			}
			catch(Exception ex)
			{
				Debug.LogError("Failed to set value " + value + " for property " + property.Name + " (" + property.PropertyType.Name + "). Exception: " + ex.ToString());
			}
		}
	}
}

/*
 * List<T> that raises onListChanged after each change made through its own overloads, unless the
 * caller passes notifyChange as false.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ACEObservedList<T> : List<T>
{
	#region Internal classes
	public delegate void OnListChanged(List<T> list);
	#endregion

	#region Public vars
	/// <summary>
	/// Only the overloads below raise this event. AddRange, Sort, the indexer and any call through
	/// a List&lt;T&gt; reference change the list silently, so call NotifyChange after them.
	/// </summary>
	public event OnListChanged onListChanged;
	#endregion

	#region Public methods
	public void Add(T item, bool notifyChange = true)
	{
		base.Add(item);
		if (notifyChange)
		{
			this.NotifyChange();
		}
	}
	public void Insert(int index, T item, bool notifyChange = true)
	{
		base.Insert(index, item);
		if (notifyChange)
		{
			this.NotifyChange();
		}
	}
	public void Remove(T item, bool notifyChange = true)
	{
		// The event is raised even when the item was not in the list and nothing was removed.
		base.Remove(item);
		if (notifyChange)
		{
			this.NotifyChange();
		}
	}
	public void RemoveAt(int index, bool notifyChange = true)
	{
		base.RemoveAt(index);
		if (notifyChange)
		{
			this.NotifyChange();
		}
	}
	public void ReplaceAll(IEnumerable<T> newCollection, bool notifyChange = true)
	{
		// The clear and the refill happen together, so listeners get a single notification that
		// already shows the new contents.
		base.Clear();
		base.AddRange(newCollection);
		if (notifyChange)
		{
			this.NotifyChange();
		}
	}
	public void Clear(bool notifyChange = true)
	{
		base.Clear();
		if (notifyChange)
		{
			this.NotifyChange();
		}
	}
	#endregion

	#region Constructors
	public ACEObservedList() :
		base()
	{
	}
	public ACEObservedList(IEnumerable<T> elements) :
		base(elements)
	{
	}
	#endregion

	public void NotifyChange()
	{
		if (this.onListChanged != null)
		{
			this.onListChanged(this);
		}
	}
}

using UnityEngine;
using System.Text.RegularExpressions;


public abstract class ACEGAEvent
{
    public static string Separator = ":";

    #region Properties
    /// <summary>
    /// If namespace hierarcy should be removed (see 'RemoveFirstNamespace') in message.
    /// </summary>
    public bool RemoveFirstNamespace = true; 

    /// <summary>
    /// Default debug hierarchy, namespace will be removed when "RemoveFirstNamespace=true"
    /// </summary>
    private string m_Hierarchy = string.Empty;

    /// <summary>
    /// Value the event should boast, it can be used to post this value to the BI service or simply determine the total value by accumulation.
    /// See "GA-C# User Guide v4.0" for more information.
    /// </summary>
    private float? m_Value;
    #endregion

    protected ACEGAEvent() { }

    protected void SetHierarchy(float? value, params object[] eventHierarchy)
    {
        Separator = Separator ?? ":";

        var debugh = GetType().FullName + (eventHierarchy.Length > 0 ? Separator : string.Empty);
        if (debugh == null)
        {
            Debug.LogError("Hierarchy is null, invalid event! EventType: " + GetType().Name);
            debugh = "Hierarchy null!";
            return;
        }

        debugh = Regex.Replace(debugh, "[.+:-]", Separator);
        var i = 0;
        foreach (var s in eventHierarchy)
        {
            if (s != null)
            {
                debugh += s.ToString() + (++i < eventHierarchy.Length ? Separator : string.Empty);
            }
        }

        if (RemoveFirstNamespace)
        {
            debugh = debugh.Remove(0, debugh.IndexOf(':') + 1);
        }
        m_Hierarchy = debugh;
        m_Value = value;
    }

    public void Post()
    {
    }

    /// <summary>
    /// Check if event is valid. 
    /// If false and you post the event to GA service, an error will be shown and event won't be sent!
    /// </summary>
    public bool IsValid
    {
        get { return !string.IsNullOrEmpty(m_Hierarchy); }
    }

    /// <summary>
    /// A debug name of the event, lets you know what the event is all about.
    /// </summary>
    public string Hierarchy
    {
        get { return m_Hierarchy; }
    }

    /// <summary>
    /// Get associated value for this event.
    /// </summary>
    public float? Value
    {
        get { return m_Value; }
    }
}

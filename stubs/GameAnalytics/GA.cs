// Stand-in for the GameAnalytics plug-in: each design event is written to the log.
using UnityEngine;

public static class GA
{
    public static readonly GA_API API = new GA_API();
}
public class GA_API
{
    public readonly GA_Design Design = new GA_Design();
}
public class GA_Design
{
    public void NewEvent(string eventName) { Debug.Log("[GA] " + eventName); }
    public void NewEvent(string eventName, float eventValue) { Debug.Log("[GA] " + eventName + " = " + eventValue); }
}

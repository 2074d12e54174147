public static class ACEGAWrapper
{
    /// <summary>
    /// Post an event to the BI backend.
    /// </summary>
    /// <param name="gaEvent">The class gaEvent instance to gaEvent</param>
    public static void PostEvent(ACEGAEvent gaEvent)
    {
        if (!gaEvent.IsValid)
        {
            UnityEngine.Debug.LogError("Event '" + gaEvent.GetType().Name + "' has an invalid event_id!");
            return;
        }

        if (gaEvent.Value != null)
        {
            GA.API.Design.NewEvent(gaEvent.Hierarchy, (float)gaEvent.Value);
        }
        else
        {
            GA.API.Design.NewEvent(gaEvent.Hierarchy);
        }
    }
}

/*
 * Schedules and clears local notifications and reads the push token by passing each call on to the
 * Android notifications manager held by a Pushwoosh instance.
 */
namespace ACE.Extensions.PushwooshHelper
{

    public static class PushwooshExtensions
    {

        public static void ScheduleLocalNotification(this Pushwoosh parent, string message, System.DateTime fireDate)
        {
            // The delay is counted from the device's local clock and cut to whole seconds toward
            // zero, so a fireDate 90.7 seconds ahead gives 90, and a fireDate in the past gives a
            // negative delay.
            var delayInSeconds = (int)(fireDate - System.DateTime.Now).TotalSeconds;
            parent.AndroidPushNotificationsManager.scheduleLocalNotification(message, delayInSeconds);
        }

        public static void ClearLocalNotifications(this Pushwoosh parent)
        {
            parent.AndroidPushNotificationsManager.clearLocalNotifications();
        }

        public static string GetPushToken(this Pushwoosh parent)
        {
            return parent.AndroidPushNotificationsManager.getPushToken();
        }

    }

}

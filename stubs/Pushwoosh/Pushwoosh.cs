// Stand-in for the Pushwoosh push notification plug-in. On start it registers with a token kept in
// the persistent data folder (OnRegisteredForPushNotifications); it keeps scheduled local
// notifications and clears them; a received payload is handed on with OnPushNotificationsReceived.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SingletonBase<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_Instance;
    public static T Instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = (T)FindObjectOfType(typeof(T)) ?? new GameObject(typeof(T).Name).AddComponent<T>();
            return s_Instance;
        }
    }
}

public class Pushwoosh : SingletonBase<Pushwoosh>
{
    public delegate void RegistrationSuccessHandler(string token);
    public delegate void NotificationHandler(string payload);
    public event RegistrationSuccessHandler OnRegisteredForPushNotifications = delegate { };
    public event NotificationHandler OnPushNotificationsReceived = delegate { };

    private readonly PushNotificationsAndroid m_Android = new PushNotificationsAndroid();
    public PushNotificationsAndroid AndroidPushNotificationsManager { get { return m_Android; } }

    private void Start()
    {
        var token = m_Android.getPushToken();
        OnRegisteredForPushNotifications(token);
    }

    /// <summary>A push notification arrives with this payload (JSON, user data under "u").</summary>
    public void ReceivePushNotification(string payload) { OnPushNotificationsReceived(payload); }
}

public class PushNotificationsAndroid
{
    public class LocalNotification { public string Message; public int DelayInSeconds; }
    /// <summary>The local notifications scheduled and not cleared.</summary>
    public readonly List<LocalNotification> ScheduledNotifications = new List<LocalNotification>();

    public void scheduleLocalNotification(string message, int seconds)
    {
        ScheduledNotifications.Add(new LocalNotification { Message = message, DelayInSeconds = seconds });
        Console.WriteLine("[notification in " + seconds + "s] " + message);
    }
    public void clearLocalNotifications()
    {
        if (ScheduledNotifications.Count > 0) Console.WriteLine("[notifications cleared]");
        ScheduledNotifications.Clear();
    }
    public string getPushToken()
    {
        var file = Path.Combine(Application.persistentDataPath, "push.token");
        if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
        return File.ReadAllText(file).Trim();
    }
}

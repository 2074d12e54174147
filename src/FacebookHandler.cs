/*
 * Wraps the Facebook SDK for the game: it starts the SDK, logs the user in on demand, reads
 * granted permissions, posts screenshots, sends app requests and opens the game's Facebook page.
 * The two permission flags are shared state: checkPermissions writes them from the Graph response,
 * and ShareScreenshot reads the publish flag to decide whether to post now or to log in first and
 * retry. Every login path that succeeds raises OnFacebookLoginSucceed. All SDK calls are
 * asynchronous, so results reach callers only through the Action callbacks they pass in.
 */
using UnityEngine;
using System;
using Facebook.MiniJSON;
using Facebook;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using ACE.Extensions.CSharp;

public class FacebookHandler : ACEMonoSingleton<FacebookHandler>
{
    [SerializeField]
    private string m_FacebookPageIdNumeric = "YOUR_FACEBOOK_PAGE_ID";
    [SerializeField]
    private string m_FacebookAppPageIdNumeric = "YOUR_FACEBOOK_APP_PAGE_ID";
    [SerializeField]
    private string m_FacebookAppPageId = "examplegameapp";

    /// <summary>
    /// Used to remeber permissions if user have logged in for the permission chosen
    /// </summary>
    private bool hasPublishActionsPermission;
    private bool hasBasicInfoPermission;

    /// <summary>
    /// FB.Init runs its delegate once the SDK is ready. If a session was restored, permissions are
    /// refreshed and listeners are told the user is logged in.
    /// </summary>
    void Start()
    {
        FB.Init(delegate
        {
            if(FB.IsLoggedIn)
            {
                checkPermissions();

                if (OnFacebookLoginSucceed != null)
                {
                    OnFacebookLoginSucceed();
                }
            }
        });

        // Filling the cache here means the lazy IsFacebookAppInstalled property only does its own
        // lookup if it is read before Start.
        isFacebookAppInstalled = checkPackageAppIsPresent("com.facebook.katana");
     }

    public bool IsLoggedIn { get { return FB.IsLoggedIn; } }

    #region FB Required functions

    /// <summary>
    /// When already logged in, the action runs at once with true. Otherwise it asks for
    /// public_profile and runs the action with true after a successful login, or with false after
    /// showing an error dialog. A null action returns before any login is attempted.
    /// </summary>
    public void PerformFBRequiredAction(Action<bool> actionToPerform)
    {
        if (actionToPerform == null) { return; }

        if(FB.IsLoggedIn) 
        {
            actionToPerform(true);
            return;
        }

        FB.Login("public_profile", delegate(FBResult response)
        {
            if (FB.IsLoggedIn)
            {
                hasBasicInfoPermission = true;

                if (OnFacebookLoginSucceed != null)
                {
                    OnFacebookLoginSucceed();
                }

                actionToPerform(true);
                return;
            }

            // MessageDialogLight is built without a confirm button, so this dialog only offers the
            // close button.
            ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogLight>().Show(
                ACELocalizedString.GetString("dialog.facebookloginerror.title"),
                ACELocalizedString.GetString("dialog.facebookloginerror.description")
            );
            actionToPerform(false);
        });
    }

    public event Action OnFacebookLoginSucceed = delegate { };

    /// <summary>
    /// There are three paths. If logged in with publish rights, the PNG is posted to me/photos and
    /// onFinish(true) is called when the response has no error. If logged in without publish
    /// rights, or not logged in, it logs in, re-reads permissions and calls itself again. The retry
    /// only happens when the publish flag is now true, and that call takes the posting branch, so
    /// the recursion stops after one level.
    /// </summary>
    public void ShareScreenshot(Texture2D texture, string message, Action<bool> onFinish)
    {
        if (FB.IsLoggedIn)
        {
            if (hasPublishActionsPermission)
            {
                var wwwForm = new WWWForm();
                wwwForm.AddField("message", message);
                wwwForm.AddBinaryData("image", texture.EncodeToPNG(), "testing.png");
                FB.API("me/photos", HttpMethod.POST, delegate(FBResult response)
                {
                    if (string.IsNullOrEmpty(response.Error))
                    {
                        Debug.Log("Posted image to facebook!");

                        if(onFinish != null) { onFinish(true); }
                    }
                    else
                    {
                        if (onFinish != null) { onFinish(false); }
                    }
                }, wwwForm);
            }
            else
            {
                // first login, afterwards publish image
                FB.Login("publish_actions", delegate(FBResult response2)
                {
                    // checkPermissions runs its callback even when parsing fails. The flag is then
                    // still false, so the caller gets onFinish(false) instead of another retry.
                    checkPermissions(() =>
                    {
                        if (hasPublishActionsPermission)
                        {
                            ShareScreenshot(texture, message, onFinish); // If login was successfull, redo 
                        }
                        else
                        {
                            Debug.LogError("User failed to authorize 'publish_actions' permission for facebook!");
                            if (onFinish != null)
                            {
                                onFinish(false);
                            }
                        }
                    });
                });
            }

            // This runs on every logged-in call, right after the post or login has been started
            // and before their callbacks have run.
            if (OnFacebookLoginSucceed != null)
            {
                OnFacebookLoginSucceed();
            }
        }
        else
        {
            // first login, afterwards publish image
            FB.Login("public_profile, publish_actions", (FBResult response) =>
            {
                if (FB.IsLoggedIn)
                {
                    checkPermissions(() =>
                    {
                        if (hasPublishActionsPermission)
                        {
                            ShareScreenshot(texture, message, onFinish); // If login was successfull, redo 
                        }
                        else
                        {
                            Debug.LogError("User failed to authorize 'publish_actions' permission for facebook!");
                            if (onFinish != null)
                            {
                                onFinish(false);
                            }
                        }
                    });
                }
                else 
                {
                    Debug.LogError("User failed to login in to facebook. Text:" + response.Text); 
                    if (onFinish != null)
                    {
                        onFinish(false);
                    }
                }
            });
        }
    }

    /// <summary>
    /// This is the target type for each entry of the data array from /me/permissions. The
    /// lower-case property names match the JSON keys. IsGranted is true only for the exact status
    /// "granted", so "declined" gives false.
    /// </summary>
    public class PermissionAndStatus
    {
        public string permission { get; set; }
        public string status { get; set; }

        public bool IsGranted { get { return status == "granted"; } }
    }

    /// <summary>
    /// The request is sent only after PerformFBRequiredAction has secured a login. The callback
    /// receives the number of recipients taken from the response's "to" array, for example
    /// {"to":["a","b"]} gives 2, and a response without "to" gives 0.
    /// </summary>
    public void MakeAppRequest(string message, Action<int> callback)
    {
        PerformFBRequiredAction(delegate(bool success)
        {
            if(success) {
                FB.AppRequest(
                    message, // message
                    null, // to
                    null, // filters
                    null, // exclude ids
                    null, // max recipients
                    string.Empty, // data
                    string.Empty, // title
                    delegate(FBResult response)
                    {
                        // On an error or a cancel, the callback is not called at all.
                        if(!string.IsNullOrEmpty(response.Error)) { return; } //user cancelled or failed

                        var responseJson = JObject.Parse(response.Text);
                        var sentTo = responseJson["to"];
                        var sentToList = new List<string>();
                        if(sentTo != null)
                        {
                            sentToList = responseJson["to"].ToObject<List<string>>();
                        }

                        if (callback != null)
                        {
                            callback(sentToList.Count);
                        }
                    }
                );
            }
        });
    }

    public void ShowAppPage()
    {
        Android_openFacebookPage();
    }
    #endregion // public methods

    #region Private methods

    /// <summary>
    /// The request reads /me/permissions. Only the public_profile and publish_actions entries
    /// update their flags, and a permission missing from the response keeps its earlier value. A
    /// parse failure, including a response with no "data", is caught and logged. The callback runs
    /// afterwards in every case.
    /// </summary>
    private void checkPermissions(Action callback = null)
    {
        FB.API("/me/permissions", HttpMethod.GET, delegate(FBResult response)
        {
            Debug.Log("Checking facebook permissions. Response is: " + response.Text);
            try
            {
                var responseJson = JObject.Parse(response.Text);
                var data = responseJson["data"].ToObject<List<PermissionAndStatus>>();

                
                foreach (var perm in data)
                {
                    if (perm.permission == "public_profile")
                    {
                        hasBasicInfoPermission = perm.IsGranted;
                    }
                    else if (perm.permission == "publish_actions")
                    {
                        hasPublishActionsPermission = perm.IsGranted;
                    }
                } 
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to checkPermissions. Couldn't parse facebook-response. Response was: " + response.Text + ", and error was: " + e.Message);
            }

            if (callback != null)
            {
                callback();
            }
        });
    }

    private void Unity_openFacebookPage()
    {
        Application.OpenURL("https://www.facebook.com/" + m_FacebookPageIdNumeric);
    }

    private bool? isFacebookAppInstalled;
    /// <summary>
    /// The nullable field caches the lookup. The first read runs the package check and stores the
    /// result, and later reads return the stored bool.
    /// </summary>
    private bool IsFacebookAppInstalled { get { return isFacebookAppInstalled ?? (isFacebookAppInstalled = checkPackageAppIsPresent("com.facebook.katana")).Value; } }

    /// <summary>
    /// When the app package is found, the page is opened through the app's own URL scheme;
    /// otherwise it opens in the browser. Both use the numeric page id.
    /// </summary>
    private void Android_openFacebookPage()
    {
        if (IsFacebookAppInstalled)
        {
            Application.OpenURL("fb://page/" + m_FacebookPageIdNumeric);
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/" + m_FacebookPageIdNumeric);
        }
    }

    /// <summary>
    /// The lookup goes through Unity's Java bridge to the current activity's package manager. It
    /// walks getInstalledPackages(0) by index and returns true at the first packageName that
    /// compares equal.
    /// </summary>
    private bool checkPackageAppIsPresent(string package)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject pm = ca.Call<AndroidJavaObject>("getPackageManager");

        var pckgs = pm.Call<AndroidJavaObject>("getInstalledPackages", 0);
        var pckcnt = pckgs.Call<int>("size");
        for (int i = 0; i < pckcnt; i++)
        {
            AndroidJavaObject pckg = pckgs.Call<AndroidJavaObject>("get", i);
            string pckName = pckg.Get<string>("packageName");
            if (pckName.CompareTo(package) == 0)
            {
                return true;
            }
        }
        return false;
    }
    #endregion // Private methods
}

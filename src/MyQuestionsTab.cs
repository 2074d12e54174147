/*
 * Runs the tab of the user's own questions. It shows or hides the Facebook connect button from
 * login events, quest availability and reachability, and refreshes the user's questions each time
 * the tab is selected.
 */
using ACE.UI;
using UnityEngine;

public class MyQuestionsTab : ACEMonoBehaviour
{
    [SerializeField]
    private UIButton m_ConnectToFBButton;

    [SerializeField]
    private ConnectFacebookQuest m_ConnectFacebookQuest;

	public void OnInfoClicked()
	{
		ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogFull>().Show(ACELocalizationManager.GetString("dialog.info.myquestions.title"), ACELocalizationManager.GetString("dialog.info.myquestions.caption"), ACELocalizationManager.GetString("dialog.info.myquestions.description"));
	}

    public void OnConnectFBClicked()
    {
        // The callback does nothing; the button is hidden by the OnFacebookLoginSucceed handler.
        ACEMonoSingleton<FacebookHandler>.Instance.PerformFBRequiredAction((obj) =>
                                                                             {
	                                                                             return;
                                                                             });
    }

    private void OnDidConnectToFB()
    {
        m_ConnectToFBButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Both subscriptions are removed in OnDestroy and must stay paired with these.
    /// </summary>
    protected override void OnAwake()
    {
        ACEMonoSingleton<FacebookHandler>.Instance.OnFacebookLoginSucceed += OnDidConnectToFB;
        m_ConnectFacebookQuest.OnAvailabilityChange += m_ConnectFacebookQuest_OnAvailabilityChange;
    }

    private void OnDestroy()
    {
        ACEMonoSingleton<FacebookHandler>.Instance.OnFacebookLoginSucceed -= OnDidConnectToFB;
        m_ConnectFacebookQuest.OnAvailabilityChange -= m_ConnectFacebookQuest_OnAvailabilityChange;
    }

    void m_ConnectFacebookQuest_OnAvailabilityChange(Quest quest, bool isAvailable)
    {
        m_ConnectToFBButton.gameObject.SetActive(isAvailable);
    }

    /// <summary>
    /// Offline, the button is hidden only when the quest is unavailable. Online without a login, it
    /// is shown. Online and logged in, it stays as it was.
    /// </summary>
    public void OnTabSelected()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
			if (!m_ConnectFacebookQuest.IsAvailable)
			{
                m_ConnectToFBButton.gameObject.SetActive(false);
            }
        }
        else if (!FB.IsLoggedIn)
        {
            m_ConnectToFBButton.gameObject.SetActive(true);
        }
		
        // Runs on every selection, whatever the connection state.
        ACEMonoSingleton<LocalDB>.Instance.RefreshUserQuestions();
	}
}

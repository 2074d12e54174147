/// <summary>
/// Completes once the player logs into Facebook. A click starts the handler's required Facebook
/// action and completes the quest if it succeeds. A login that succeeds while no click of this
/// quest is pending calls Click itself. The quest is offered only while the player is not logged
/// in.
/// </summary>
public class ConnectFacebookQuest : Quest
{
    private bool hasJustClicked = false;

    private void Awake()
    {
        ACEMonoSingleton<FacebookHandler>.Instance.OnFacebookLoginSucceed += () =>
        {
            // The flag is true only between OnClick and its callback, so a login raised by this
            // quest's own request does not start a second Click.
            if(!hasJustClicked){
                Click();
            }
        };
    }

    protected override void OnBeforeClick()
    {

    }

    protected override void OnClick()
    {
        hasJustClicked = true;
        ACEMonoSingleton<FacebookHandler>.Instance.PerformFBRequiredAction(success => {
            hasJustClicked = false;
            if (success)
            {
                CompleteQuest();
            }
        });
    }

    protected override void OnPostCompleteEvent()
    {
        ACEGAWrapper.PostEvent(new DrariNia.Social.Connect(DrariNia.Social.Network.Facebook, RewardAmount));
    }

    protected override bool OnVerifyAvailability()
    {
        return !FB.IsLoggedIn;
    }
}

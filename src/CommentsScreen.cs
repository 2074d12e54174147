using UnityEngine;

public class CommentsScreen : ACEMonoBehaviour, IACEScreen
{
    // PRIVATE VARIABLES

    [SerializeField]
    private ACEUINavigationTransition m_BackToMainTransition;

    private Question m_CurrentQuestion;

    // UNITY METHODS
    private void Awake()
    {
        // Dismissing the web view runs OnBackClicked, which leaves this screen; OnDestroy removes
        // the same handler.
        ACEMonoSingleton<CommentWebView>.Instance.OnWebViewDismissed += OnBackClicked;
    }

    private void OnDestroy()
    {
        ACEMonoSingleton<CommentWebView>.Instance.OnWebViewDismissed -= OnBackClicked;
    }

    // INTERNAL METHODS
    private void OnApplicationPause(bool didPause)
    {
        // Pauses are ignored unless this object's screen is the current one.
        if (ACEUIScreen.CurrentScreen != ACEUIScreen.GetScreenFor(this.gameObject))
            return;

        if (didPause)
        {
            this.OnBackClicked();
        }
    }

    // PUBLIC METHODS
    public void OnBackClicked()
    {
        var bundle = new ACEBundle();
        bundle.Add(ACE.Navigation.BundleKeys.ClearStack, string.Empty);

        // Goes to the main screen with a ClearStack entry in the bundle.
        m_BackToMainTransition.PerformTransition(ACE.Navigation.NavigationDirection.Forward, bundle);
    }

    public void OnScreenWillAppear(ACETransitionParameter transitionParam)
    {

        // A parameter without a question keeps the last question, so returning to the screen still
        // shows the web view.
        m_CurrentQuestion = transitionParam.Get<Question>() ?? m_CurrentQuestion;

        if (m_CurrentQuestion != null)
        {
            ACEMonoSingleton<CommentWebView>.Instance.Show();
        }
    }

    public void OnScreenDidAppear(ACETransitionParameter transitionParam)
    {

    }

    public void OnScreenWillDisappear(ACETransitionParameter transitionParam)
    {
        // Hides the web view on leaving, so it does not stay over other screens.
        ACEMonoSingleton<CommentWebView>.Instance.Hide();
    }

    public void OnScreenDidDisappear(ACETransitionParameter transitionParam)
    {

    }
}

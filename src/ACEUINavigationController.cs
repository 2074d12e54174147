/*
 * Coordinates screen-to-screen navigation and the shared top bar as a singleton. Each transition
 * it initializes or creates reports its start and end to this controller. At start, the controller
 * updates a stack of past transitions used for back navigation and animates two top bars, one
 * outgoing and one incoming. At end, it swaps the bars' roles and re-enables the UI camera. The
 * Escape key dismisses a dialog, goes back through the stack, or falls back to a root transition
 * or a quit confirmation.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using ACE.Navigation;
using ACE.Extensions.Unity;

[ExecuteInEditMode]
public class ACEUINavigationController : ACEMonoSingleton<ACEUINavigationController>
{
    /// <summary>
    /// Horizontal offset, in local position units, that top bars slide in from and out to.
    /// </summary>
    public int m_TopBarSlideDistance = 50;

    public float m_TransitionDuration = 0.35f;

    /// <summary>
    /// Exposed through the static DisableInactiveScreens property.
    /// </summary>
    public bool m_DisableInactiveScreens = true;

    public bool m_DebugTransitions;

    [SerializeField]
    private ACEUIScreen m_RootScreen;

    [SerializeField]
    private ACEUIScreen[] m_ScreensQuitable;

    [SerializeField]
    private ACEUIScreen[] m_ScreensNotQuitable;

    [SerializeField]
    private UISprite m_TopBarBackground;

    [SerializeField]
    private ACEUITopBar m_TopBarCurrent;

    [SerializeField]
    private ACEUITopBar m_TopBarIn;

    /// <summary>
    /// Every child transition found in OnAwake, including inactive ones.
    /// </summary>
    private ACEUINavigationTransition[] m_Transitions;

    /// <summary>
    /// Transitions that can be replayed backward. The top entry drives the back button and
    /// PerformLastTransitionBack.
    /// </summary>
    private Stack<ACEUINavigationTransition> m_NavigationStack = new Stack<ACEUINavigationTransition>();

    /// <summary>
    /// Shared transition created on first use by PerformTransition and reused for every later call.
    /// </summary>
    private ACEUINavigationTransition m_UniversalTransition;

    private List<ACEUIScreen> m_ScreensQuitableList;

    private List<ACEUIScreen> m_ScreensNotQuitableList;

    /// <summary>
    /// Transition from the root screen, used by Escape as the fallback when the stack is empty.
    /// </summary>
    private ACEUINavigationTransition m_TempTrans;

    /// <summary>
    /// Duration in seconds that replaces all transition durations while m_DebugTransitions is set.
    /// </summary>
    private const float m_TransitionDurationDebug = 3f;

    private GameObject m_NavigationTransitionPrefab;

    /// <summary>
    /// Set while the quit dialog is open. Update ignores Escape until the dialog callback clears
    /// it.
    /// </summary>
    private bool m_WaitingForQuitConfirmation;

    /// <summary>
    /// Falls back to the incoming bar when no current bar is assigned, and stores it as current.
    /// </summary>
    public static ACEUITopBar TopBar
    {
        get
        {
            if (!ACEUINavigationController.Instance.m_TopBarCurrent)
                ACEUINavigationController.Instance.m_TopBarCurrent = ACEUINavigationController.Instance.m_TopBarIn;
            return ACEUINavigationController.Instance.m_TopBarCurrent;
        }
    }

    public static float TransitionDuration
    {
        get { return ACEUINavigationController.Instance.m_DebugTransitions ? m_TransitionDurationDebug : ACEUINavigationController.Instance.m_TransitionDuration; }
    }

    public static bool DisableInactiveScreens
    {
        get { return ACEUINavigationController.Instance.m_DisableInactiveScreens; }
    }

    public static bool DebugTransitions
    {
        get { return ACEUINavigationController.Instance.m_DebugTransitions; }
    }

    public static bool IsPerformingTransition { get; private set; }

    public static ACEUINavigationTransition CurrentTransition { get; private set; }

    /// <summary>
    /// Loads the prefab from Resources on first use. If it is not found, the controller disables
    /// itself and returns null.
    /// </summary>
    private GameObject NavigationTransitionPrefab
    {
        get
        {
            if (!m_NavigationTransitionPrefab)
            {
                m_NavigationTransitionPrefab = (GameObject) Resources.Load("_Prefabs/ACEUINavigationTransitionPrefab");

                if (m_NavigationTransitionPrefab == null)
                {
                    Debug.LogError("Couldn't find ACEUINavigationTransitionPrefab! Make sure it is in: Resources/_Prefabs-folder. Disabling...", ACEUINavigationController.Instance);
                    enabled = false;
                }
            }
            return m_NavigationTransitionPrefab;
        }
    }

    /// <summary>
    /// Disables the UI camera for the whole transition, which blocks input until OnTransitionEnded.
    /// A forward transition that cannot be returned to wipes the history, another forward
    /// transition is pushed, and a backward one pops. After that, the bundle can push extra
    /// transitions, and its ClearStack key empties the stack last, overriding everything above.
    /// </summary>
    void OnTransitionStarted(ACEUINavigationTransition transition, ACETransitionParameter transParams, ACEUIScreen fromScreen, ACEUIScreen toScreen, NavigationDirection direction, float duration)
    {
        ACEApp.UICamera.enabled = false;

        CurrentTransition = transition;
        IsPerformingTransition = true;

        if (m_DebugTransitions)
            duration = m_TransitionDurationDebug;

        if (!transition.m_CanGoBackTo && direction == NavigationDirection.Forward)
            m_NavigationStack.Clear();
        else if (direction == NavigationDirection.Forward)
            m_NavigationStack.Push(transition);
        else if (m_NavigationStack.Count > 0)
        {
            m_NavigationStack.Pop();
        }

        if (transParams.Bundle.ContainsKey<ACEUINavigationTransition[]>(BundleKeys.TransitionStack))
        {
            ACEUINavigationTransition[] transitions = transParams.Bundle.get<ACEUINavigationTransition[]>(BundleKeys.TransitionStack);
            foreach (ACEUINavigationTransition t in transitions)
            {
                if (t == null)
                    Debug.LogError("Passed null-transitions!", ACEUINavigationController.Instance);
                else
                    m_NavigationStack.Push(t);
            }
        }

        if (transParams.Bundle.ContainsKey(BundleKeys.ClearStack))
            m_NavigationStack.Clear();

        // Slides and fades out the current bar. The background fades in when coming from a screen
        // without a bar and fades out when going to one.
        TweenOut(m_TopBarCurrent.gameObject, TweenSettings.Both, direction, duration);

        if (!fromScreen.m_ShowTopBar)
            TweenIn(m_TopBarBackground.gameObject, TweenSettings.Alpha, direction, duration);

        if (toScreen.m_ShowTopBar)
        {
            toScreen.TopBar = m_TopBarIn;
            m_TopBarIn.Enable(true);
            // The back button appears only when there is history to go back to, counted after this
            // transition's stack update.
            m_TopBarIn.ShowBackButton(m_NavigationStack.Count > 0);
            m_TopBarIn.Title = toScreen.m_SetTitle ? toScreen.Titel : string.Empty;

            m_TopBarIn.SetLeftItem(toScreen.m_LeftItem);
            m_TopBarIn.SetRightItem(toScreen.m_RightItem);

            TweenIn(m_TopBarIn.gameObject, TweenSettings.Both, direction, duration);
        }
        else
            TweenOut(m_TopBarBackground.gameObject, TweenSettings.Alpha, direction, duration);

        // Unbinds the outgoing bar's back button so a click during or after the slide cannot
        // trigger this transition.
        transition.RemoveTransitionTrigger(ref ACEUINavigationController.Instance.m_TopBarCurrent.m_BackButton);
    }

    /// <summary>
    /// Binds the new top of the stack to the incoming bar's back button as a backward trigger, then
    /// swaps the bar references. The bar that just slid in becomes current, and the one that slid
    /// out is reused as the next incoming bar.
    /// </summary>
    void OnTransitionEnded(ACEUINavigationTransition transition, ACETransitionParameter transParams, ACEUIScreen fromScreen, ACEUIScreen toScreen, NavigationDirection direction, float duration)
    {
        if (m_NavigationStack.Count > 0)
            m_NavigationStack.Peek().SetTransitionTrigger(ref m_TopBarIn.m_BackButton, NavigationDirection.Backward, AnimationOrTween.Trigger.OnClick);

        m_TopBarCurrent.Disable(false);

        ACEUITopBar tmp = m_TopBarCurrent;
        m_TopBarCurrent = m_TopBarIn;
        m_TopBarIn = tmp;

        IsPerformingTransition = false;
        CurrentTransition = null;

        ACEApp.UICamera.enabled = true;
    }

    enum TweenSettings
    {
        Both,
        Alpha,
        Position,
    }

    /// <summary>
    /// Forward moves start the object at +distance and slide it to zero, entering from the right.
    /// Backward moves start at -distance. The fade to full alpha takes half the duration.
    /// </summary>
    void TweenIn(GameObject go, TweenSettings tweenSetting, NavigationDirection direction, float duration)
    {
        int dir = direction == NavigationDirection.Forward ? -1 : 1;
        if (tweenSetting == TweenSettings.Both || tweenSetting == TweenSettings.Alpha)
            TweenAlpha.Begin(go, duration * 0.5f, 1);

        if (tweenSetting == TweenSettings.Both || tweenSetting == TweenSettings.Position)
        {
            go.transform.localPosition = new Vector3(dir * -m_TopBarSlideDistance, go.transform.localPosition.y, go.transform.localPosition.z);
            Vector3 posTo = Vector3.zero;
            TweenPosition.Begin(go, duration, posTo).method = UITweener.Method.EaseInOut;
        }
    }

    /// <summary>
    /// Resets the object to zero, then slides it to -distance on forward moves or +distance on
    /// backward moves, fading to zero alpha in half the duration.
    /// </summary>
    void TweenOut(GameObject go, TweenSettings tweenSetting, NavigationDirection direction, float duration)
    {
        int dir = direction == NavigationDirection.Forward ? -1 : 1;
        if (tweenSetting == TweenSettings.Both || tweenSetting == TweenSettings.Alpha)
            TweenAlpha.Begin(go, duration * 0.5f, 0);

        if (tweenSetting == TweenSettings.Both || tweenSetting == TweenSettings.Position)
        {
            go.transform.localPosition = Vector3.zero;
            Vector3 posTo = new Vector3(dir * m_TopBarSlideDistance, go.transform.localPosition.y, go.transform.localPosition.z);
            TweenPosition.Begin(go, duration, posTo).method = UITweener.Method.EaseInOut;
        }
    }

    /// <summary>
    /// Prepares the transition, sets the current bar's title or hides the bar to match the
    /// transition's initial screen, and hooks the start and end handlers. Each call adds the
    /// handlers again.
    /// </summary>
    public void InitializeTransition(ACEUINavigationTransition navTransition)
    {
        navTransition.InitializeTransition();

        if (navTransition.HasInitialScreen())
        {
            ACEUIScreen initScreen = navTransition.GetInitialScreen();
            if (initScreen.m_ShowTopBar)
                m_TopBarCurrent.Title = initScreen.Titel;
            else
            {
                m_TopBarCurrent.Disable(false);
            }
        }

        navTransition.onTransitionStartedDelegate += OnTransitionStarted;
        navTransition.onTransitionEndedDelegate += OnTransitionEnded;
    }

    public void FinalizeTransition(ACEUINavigationTransition navTransition)
    {
        navTransition.FinalizeTransition();
    }

    public ACEUINavigationTransition CreateNewTransition()
    {
        // The transition is created as a child of the controller and named after its ToString
        // result.
        ACEUINavigationTransition nt = gameObject.InstantiateChild(NavigationTransitionPrefab).GetComponent<ACEUINavigationTransition>();
        nt.gameObject.name = nt.ToString();
        return nt;
    }

    public static void AddToStack(ACEUINavigationTransition transition)
    {
        if (transition != null)
            ACEUINavigationController.Instance.m_NavigationStack.Push(transition);
        else
            Debug.LogError("Tried to add invalid transition (null) to stack!", ACEUINavigationController.Instance);
    }

    /// <summary>
    /// Always runs forward from whatever screen is current. Only the destination changes between
    /// calls, and the optional bundle and duration are passed through.
    /// </summary>
    public static void PerformTransition(ACEUIScreen toScreen, ACEBundle bundle = null, float duration = -1)
    {
        if (ACEUINavigationController.Instance.m_UniversalTransition == null)
        {
            ACEUINavigationController.Instance.m_UniversalTransition = ACEUINavigationController.Instance.CreateNewTransition();
            ACEUINavigationController.Instance.m_UniversalTransition.m_PerformFromCurrentScreen = true;
            ACEUINavigationController.Instance.m_UniversalTransition.onTransitionStartedDelegate += ACEUINavigationController.Instance.OnTransitionStarted;
            ACEUINavigationController.Instance.m_UniversalTransition.onTransitionEndedDelegate += ACEUINavigationController.Instance.OnTransitionEnded;
        }

        ACEUINavigationController.Instance.m_UniversalTransition.m_ToScreen = toScreen;
        ACEUINavigationController.Instance.m_UniversalTransition.PerformTransition(NavigationDirection.Forward, bundle, duration);
    }

    /// <summary>
    /// Returns false in edit mode or with an empty stack, letting the Escape handling fall through
    /// to the quit path. The transition is only peeked here, because OnTransitionStarted pops it
    /// when the backward run starts.
    /// </summary>
    public static bool PerformLastTransitionBack()
    {
        if (!Application.isPlaying)
        {
            Debug.LogError("Can't perform transtition in editor-mode!", ACEUINavigationController.Instance);
            return false;
        }

        if (ACEUINavigationController.Instance.m_NavigationStack.Count == 0)
        {
            Debug.LogWarning("Can't perform last transition back, no transition on stack!", ACEUINavigationController.Instance);
            return false;
        }

        ACEUINavigationController.Instance.m_NavigationStack.Peek().PerformTransition(NavigationDirection.Backward, -1);
        return true;
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        // The incoming bar starts hidden, and only m_TopBarCurrent is visible at launch.
        m_TopBarIn.Disable(false);

        m_ScreensNotQuitableList = new List<ACEUIScreen>(m_ScreensNotQuitable);
        m_ScreensQuitableList = new List<ACEUIScreen>(m_ScreensQuitable);

        if (Application.isPlaying)
        {
            // Includes inactive children. Each one is initialized, then its GameObject is
            // deactivated.
            m_Transitions = gameObject.GetComponentsInChildren<ACEUINavigationTransition>(true);
            foreach (ACEUINavigationTransition nt in m_Transitions)
            {
                InitializeTransition(nt);
                nt.gameObject.SetActive(false);
            }

            // A root-screen transition is only built in play mode when a root screen is assigned.
            // Without it, Escape on an empty stack goes straight to the quit dialog.
            if (m_TempTrans == null && m_RootScreen != null)
            {
                m_TempTrans = CreateNewTransition();
                m_TempTrans.m_FromScreen = m_RootScreen;
                m_TempTrans.m_PerformFromCurrentScreen = true;
            }
        }
    }

    void Update()
    {
        // Escape first dismisses a showing dialog, then tries to go back one step, and only then
        // tries to quit.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (m_WaitingForQuitConfirmation)
                return;

            if (ACEDialogManager.Instance.IsShowing)
                ACEDialogManager.Instance.DismissCurrentDialog();
            else if (!PerformLastTransitionBack())
                OnTryQuitByBackbutton();
        }
    }

    void OnTryQuitByBackbutton()
    {
        // Screens listed as not quitable just log. Screens other than the root that are not listed
        // as quitable return to the root. The root and quitable screens ask for confirmation.
        if (m_ScreensNotQuitableList.Contains(ACEUIScreen.CurrentScreen))
            Debug.LogWarning("Can't quit from screen '" + ACEUIScreen.CurrentScreen.name + "'!", ACEUINavigationController.Instance);
        else if (m_TempTrans != null && ACEUIScreen.CurrentScreen != m_RootScreen && !m_ScreensQuitableList.Contains(ACEUIScreen.CurrentScreen))
            m_TempTrans.PerformTransition(m_TempTrans.m_TriggerDirection);
        else
        {
            m_WaitingForQuitConfirmation = true;
            ACEDialogManager.Instance.GetDialog<ConfirmationDialog>().Show(ACELocalizedString.GetString("android.exit.title"), 
                                                                           ACELocalizedString.GetString("android.exit.description"), 
                                                                           ACELocalizedString.GetString("global.Yes"), 
                                                                           (ACEUIDialog dialog, int buttonIndex) =>
                                                                               {
                                                                                   m_WaitingForQuitConfirmation = false;
                                                                                   // Only button index 1 quits the application. Any
                                                                                   // other answer just closes the dialog.
                                                                                   if (buttonIndex == 1)
                                                                                   {
                                                                                       Application.Quit();
                                                                                   }
                                                                               });
        }
    }
}

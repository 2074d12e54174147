/*
 * Hosts the NGUI app root as a singleton. Static getters lazily find or create the UIRoot,
 * UICamera, panel, the "Screens" child and its "Transitions" navigation controller, and cache each
 * one on the instance. As NGUI's generic event handler it sees every press and drag, and forwards
 * them to the static onPress and onDrag events. A press raises the target frame rate through a
 * caller set shared by IncreaseFramerate and DecreaseFramerate, and two seconds without a press
 * lowers it again. With m_UseFixedWith set, the root's manual height is recomputed from the screen
 * aspect on enable, awake, start and each resize.
 */
using UnityEngine;
using System.Collections.Generic;
using ACE.Extensions.Unity;

[RequireComponent(typeof(ACEApp))]
[ExecuteInEditMode]
public class ACEApp : ACEMonoSingleton<ACEApp>
{

    [SerializeField]
    bool m_UseFixedWith;

    /// <summary>
    /// Optional. When it is set and the app is playing, LateUpdate writes an averaged frame rate
    /// into it.
    /// </summary>
    [SerializeField][ACEIgnoreAttribute]UILabel m_FPSLabel;

    UICamera m_UICamera;
    UIRoot m_UIRoot;
    UIPanel m_Panel;
    UIWidget m_ScreenWidget;

    public bool m_CreateNewScreen;
    public bool m_CreateNewTransition;

    GameObject m_ScreenPrefab;
    GameObject m_NavControllerPrefab;
    GameObject m_TransitionPrefab;
    GameObject m_ScreensGameObject;
    ACEUINavigationController m_NavigationController;

    [SerializeField]
    int m_FixedWidth = 320;
    [SerializeField]
    int m_MinFramerate = 30;
    [SerializeField]
    int m_MaxFramerate = 60;

    bool m_CountNotPressedTime;
    float m_FPSDelta;
    int m_FrameCounter;

    /// <summary>
    /// Callers currently asking for the maximum frame rate. The rate drops back to the minimum only
    /// when this set is empty.
    /// </summary>
    private HashSet<object> m_PerformanceTracker = new HashSet<object>();
    /// <summary>
    /// Seconds since the last release while m_CountNotPressedTime is true. OnPress(true) resets it
    /// to zero, including the call made in OnAwake.
    /// </summary>
    private float m_NotPressedCounter = -2;

    public static event ACE.Application.OnPress onPress;

    public static event ACE.Application.OnDrag onDrag;

    private static GameObject ScreenPrefab
    {
        get {
            // Loaded lazily from Resources. On failure the component disables itself and the
            // getter returns null; the two prefab getters below behave the same way.
            if (!ACEApp.Instance.m_ScreenPrefab)
            {
                // NOTE: CANNOT USE ACERESOURCE HERE (NO MONOBEHAVIOUR YET, ANYTHING USING MONOBEHAVIOUR NOT AVAIL AT THIS POINT)
                ACEApp.Instance.m_ScreenPrefab = (GameObject)Resources.Load("_Prefabs/ACEUIScreenPrefab");
                if (!ACEApp.Instance.m_ScreenPrefab)
                {
                    Debug.LogError("ACEApp: Couldn't find ACEUIScreenPrefab! Make sure it is in: Resources/_Prefabs-folder. Disabling...");
                    ACEApp.Instance.enabled = false;
                }
            }

            return ACEApp.Instance.m_ScreenPrefab;
        }
    }

    private static GameObject NavControllerPrefab
    {
        get
        {
            if (!ACEApp.Instance.m_NavControllerPrefab)
            {
                // NOTE: CANNOT USE ACERESOURCE HERE (NO MONOBEHAVIOUR YET, ANYTHING USING MONOBEHAVIOUR NOT AVAIL AT THIS POINT)
                ACEApp.Instance.m_NavControllerPrefab = (GameObject)Resources.Load("_Prefabs/ACEUINavigationControllerPrefab");
                if (!ACEApp.Instance.m_NavControllerPrefab)
                {
                    Debug.LogError("ACEApp: Couldn't find ACEUINavigationTransitionPrefab! Make sure it is in: Resources/_Prefabs-folder. Disabling...");
                    ACEApp.Instance.enabled = false;
                }
            }

            return ACEApp.Instance.m_NavControllerPrefab;
        }
    }

    private static GameObject TransitionPrefab
    {
        get
        {
            if (!ACEApp.Instance.m_TransitionPrefab)
            {
                // NOTE: CANNOT USE ACERESOURCE HERE (NO MONOBEHAVIOUR YET, ANYTHING USING MONOBEHAVIOUR NOT AVAIL AT THIS POINT)
                ACEApp.Instance.m_TransitionPrefab = (GameObject)Resources.Load("_Prefabs/ACEUINavigationTransitionPrefab");
                if (!ACEApp.Instance.m_TransitionPrefab)
                {
                    Debug.LogError("ACEApp: Couldn't find ACEUINavigationTransitionPrefab! Make sure it is in: Resources/_Prefabs-folder. Disabling...");
                    ACEApp.Instance.enabled = false;
                }
            }

            return ACEApp.Instance.m_TransitionPrefab;
        }
    }

    public static UICamera UICamera
    {
        get
        {
            if (ACEApp.Instance.m_UICamera == null)
            {
                // Uses the camera that renders the UIRoot's layer. It must also carry a UICamera
                // component, otherwise the cache stays null and the lookup repeats on the next
                // access.
                int uiLayer = ACEApp.Root.gameObject.layer;
                Camera cam = NGUITools.FindCameraForLayer(uiLayer);
                ACEApp.Instance.m_UICamera = cam != null ? cam.GetComponent<UICamera>() : null;
                
                if (ACEApp.Instance.m_UICamera == null)
                {
                    Debug.LogError("No UICamera could be found for layer: " + uiLayer, ACEApp.Instance.gameObject);
                }
            }
            return ACEApp.Instance.m_UICamera;
        }
    }

    public static UIRoot Root
    {
        get
        {
            if (!ACEApp.Instance.m_UIRoot)
            {
                // Searches this object and its parents. A root that is found becomes this
                // transform's direct parent.
                ACEApp.Instance.m_UIRoot = NGUITools.FindInParents<UIRoot>(ACEApp.Instance.CachedGameObject);

                if (!ACEApp.Instance.m_UIRoot)
                {
                    Debug.LogError("No UIRoot could be found! ACEApp must be placed as child to the GUI root!", ACEApp.Instance.CachedGameObject);
                    return null;
                }
                ACEApp.Instance.CachedTransform.parent = ACEApp.Instance.m_UIRoot.transform;
            }
            return ACEApp.Instance.m_UIRoot;
        }
    }

    public static UIPanel Panel
    {
        get
        {
            if (!ACEApp.Instance.m_Panel)
            {
                ACEApp.Instance.m_Panel = ACEApp.Instance.CachedGameObject.GetComponent<UIPanel>();
            }
            return ACEApp.Instance.m_Panel;
        }
    }

    public static UIWidget ScreenWidget
    {
        get
        {
            if (!ACEApp.Instance.m_ScreenWidget)
            {
                ACEApp.Instance.m_ScreenWidget = ACEApp.Screens.gameObject.GetComponent<UIWidget>();
            }
            return ACEApp.Instance.m_ScreenWidget;
        }
    }

    public static GameObject Screens
    {
        get
        {
            if (!ACEApp.Instance.m_ScreensGameObject)
            {
                // Reuses an existing "Screens" child so that repeated runs do not create
                // duplicates. Otherwise it creates one and strips the "(Clone)" suffix so later
                // lookups by name find it.
                Transform find = ACEApp.Instance.gameObject.transform.FindChild("Screens");
                if (find)
                {
                    ACEApp.Instance.m_ScreensGameObject = find.gameObject;
                }
                else
                {
                    ACEApp.Instance.m_ScreensGameObject = ACE.Extensions.Unity.ACEExtensionsUnity.AddChild(ACEApp.Instance.gameObject, "Screens");
                    ACEApp.Instance.m_ScreensGameObject.name = ACEApp.Instance.m_ScreensGameObject.name.Replace("(Clone)", string.Empty);
                }
            }

            return ACEApp.Instance.m_ScreensGameObject;
        }
    }

    public static ACEUINavigationController NavigationController
    {
        get
        {
            if (!ACEApp.Instance.m_NavigationController)
            {
                // find instantiated instance first..
                Transform find = ACEApp.Screens.transform.FindChild("Transitions");
                // An existing "Transitions" child is used before the prefab is instantiated. A new
                // instance is renamed "Transitions" so later lookups find it.
                if (find)
                {
                    ACEApp.Instance.m_NavigationController = find.gameObject.GetComponent<ACEUINavigationController>();
                    return ACEApp.Instance.m_NavigationController;
                }

                ACEApp.Instance.m_NavigationController = ACE.Extensions.Unity.ACEExtensionsUnity.InstantiateChild
                    <ACEUINavigationController>(ACEApp.Screens, ACEApp.NavControllerPrefab, true);
                ACEApp.Instance.m_NavigationController.name = "Transitions";
            }
            
            return ACEApp.Instance.m_NavigationController;
        }
    }

    /// <summary>
    /// Increase frame rate of the app to maximum allowed (usually because of animations).
    /// </summary>
    public static void IncreaseFramerate(object caller)
    {
        // HashSet.Add returns false for a caller that is already registered, so repeated calls
        // from one caller count once.
        if (!ACEApp.Instance.m_PerformanceTracker.Add(caller))
        {
            return;
        }

        Application.targetFrameRate = ACEApp.Instance.m_MaxFramerate;
    }

    /// <summary>
    /// Decrease the framerate to min if not needed anymore (usually because no transitions or animations are present).
    /// </summary>
    public static void DecreaseFramerate(object caller)
    {
        // first caller that wanted more fps is first caller to be registered to remove it...
        if (!ACEApp.Instance.m_PerformanceTracker.Remove(caller))
        {
            return;
        }

        // Example: callers A and B both raise the rate. When A decreases, B is still in the set,
        // so the rate stays at maximum; only B's decrease restores m_MinFramerate.
        if (ACEApp.Instance.m_PerformanceTracker.Count == 0)
        {
            Application.targetFrameRate = ACEApp.Instance.m_MinFramerate;
        }
    }

    /// <summary>
    /// Recalculate the size of the screen to fit a specific height with keeping aspect ratio.
    /// </summary>
    private void RecalculateScreen()
    {
        if (!m_UseFixedWith)
        {
            return;
        }

        int previous = Root.manualHeight;
        // The height follows the aspect so the visible width stays at m_FixedWidth units. For
        // example, width 320 on a 1080x1920 portrait screen gives a ratio of 1.778 and a height of
        // floor(568.9) = 568.
        float ratio = (float)Screen.height / (float)Screen.width;
        
        if (Application.isPlaying)
        {
            Debug.Log("Ratio: " + ratio, this);
        }

        Root.manualHeight = Mathf.FloorToInt(m_FixedWidth * ratio);
        CachedTransform.localScale = Vector3.one;

        // Constraints are refreshed only when the height actually changed, so repeated calls on
        // the same screen do no further work.
        if (previous != Root.manualHeight)
        {
            ACEUIConstraintHandler.UpdateAllConstraints(false);
        }
    }

    void OnEnable()
    {
        RecalculateScreen();
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        // Starts at the minimum rate. The press-and-release pair below then raises it to the
        // maximum, starts the two-second countdown that lowers it again, and notifies onPress
        // subscribers of both states.
        Application.targetFrameRate = m_MinFramerate;
        OnPress(true);
        OnPress(false);

        // FORCE NEW REFERENCES (when we just force a new app we must have new references to UICamera and UIRoot)
        ACEApp.Instance.m_UICamera = null;
        ACEApp.Instance.m_UIRoot = null;

        // As NGUI's generic handler, this object receives a copy of every event, which is how
        // OnPress and OnDrag react to input anywhere.
        global::UICamera.genericEventHandler = CachedGameObject;
        RecalculateScreen();
    }

    void Start()
    {
        RecalculateScreen();
        // Removed again in OnDestroy so that the static resize event does not keep calling a
        // destroyed instance.
        UICamera.onScreenResize += RecalculateScreen;
    }

    void OnDestroy()
    {
        UICamera.onScreenResize -= RecalculateScreen;
    }

    void Update()
    {
        if (m_CountNotPressedTime)
        {
            m_NotPressedCounter += Time.deltaTime;
            // After more than two seconds without a press, this instance's frame-rate request is
            // withdrawn and counting stops until the next release.
            if (m_NotPressedCounter > 2)
            {
                ACEApp.DecreaseFramerate(this);
                m_NotPressedCounter = 0;
                m_CountNotPressedTime = false;
            }
        }
    }

    void LateUpdate()
    {
        if (Application.isPlaying && m_FPSLabel != null)
        {
            // Trace: frames one and two each add their delta and raise the count to 2. Frame three
            // shows 1 / (sum / 2) and resets; for example, deltas of 0.02 and 0.02 give 50. The
            // delta of the frame that displays is not counted.
            if (m_FrameCounter > 1)
            {
                // divde with frame count to get average (or else value will be terrible big)
                m_FPSLabel.text = ((int)(1.0f / (m_FPSDelta / m_FrameCounter))).ToString();
                m_FrameCounter = 0;
                m_FPSDelta = 0;
            }
            else
            {
                m_FPSDelta += Time.deltaTime;
                ++m_FrameCounter;
            }
        }
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            // During a countdown this instance is still in the tracker, so no new request is
            // needed. Otherwise IncreaseFramerate adds it, and a duplicate press is ignored by the
            // set.
            if (!m_CountNotPressedTime)
            {
                ACEApp.IncreaseFramerate(this);
            }
            m_NotPressedCounter = 0;
            m_CountNotPressedTime = false;
        }
        else if (!isPressed)
        {
            // A release starts the idle countdown that Update turns into DecreaseFramerate.
            m_CountNotPressedTime = true;
        }

        if (ACEApp.onPress != null)
        {
            ACEApp.onPress(isPressed);
        }
    }

    void OnDrag(Vector2 dragDelta)
    {
        if (ACEApp.onDrag != null)
        {
            ACEApp.onDrag(dragDelta);
        }
    }
}

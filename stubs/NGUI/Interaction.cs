// Stand-in for the NGUI user interface toolkit: input (UICamera delivers taps as NGUI does: OnPress
// true, OnPress false, OnClick, also to the generic event handler, and only while the UI camera is
// enabled), buttons, toggles with groups, inputs, event delegates and property bindings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace AnimationOrTween
{
    public enum Trigger { OnClick, OnHover, OnPress, OnHoverTrue, OnHoverFalse, OnPressTrue, OnPressFalse, OnActivate, OnActivateTrue, OnActivateFalse, OnDoubleClick, OnSelect, OnSelectTrue, OnSelectFalse, OnPointHover }
}

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    public delegate void OnScreenResize();
    public static OnScreenResize onScreenResize;
    public static GameObject genericEventHandler;
    public static GameObject hoveredObject;

    /// <summary>True while an enabled UI camera takes input.</summary>
    public static bool TakesInput
    {
        get { return UnityEngine.Object.FindObjectsOfType(typeof(UICamera)).Cast<UICamera>().Any(c => c.enabled); }
    }

    /// <summary>
    /// A tap on the GameObject: OnPress(true), OnPress(false) and OnClick. False when no UI camera
    /// takes input, or when a collider of a panel drawn above the object's panel catches the touch
    /// (as a dialog's input block does).
    /// </summary>
    public static bool Tap(GameObject go)
    {
        if (go == null || !go.activeInHierarchy || !TakesInput || IsCovered(go)) return false;
        hoveredObject = go;
        Notify(go, "OnPress", true);
        Notify(go, "OnPress", false);
        Notify(go, "OnClick", null);
        return true;
    }

    private static bool IsCovered(GameObject go)
    {
        var panel = NGUITools.FindInParents<UIPanel>(go);
        int depth = panel != null ? panel.depth : 0;
        return UnityEngine.Object.FindObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>().Any(box =>
        {
            if (!box.enabled || box.gameObject == go) return false;
            var other = NGUITools.FindInParents<UIPanel>(box.gameObject);
            return other != null && other != panel && other.depth > depth && !go.transform.IsChildOf(other.transform);
        });
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy) return;
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        if (genericEventHandler != null && genericEventHandler != go)
            genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    /// <summary>
    /// In NGUI, isEnabled also depends on the button's collider, and setting it turns that collider
    /// on or off; here it only reads and sets the component's enabled flag.
    /// </summary>
    public bool isEnabled { get { return enabled; } set { enabled = value; } }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}

public class UIToggle : MonoBehaviour
{
    public static readonly List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;
    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [NonSerialized] private bool mIsActive = true;
    [NonSerialized] private bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }


    private void OnEnable() { list.Add(this); }
    private void OnDisable() { list.Remove(this); }
    private void Start()
    {
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }
    private void OnClick() { if (enabled) value = !value; }

    /// <summary>
    /// NGUI also fades the toggle's check sprite and plays its animation here; this stub only
    /// changes the state and runs onChange.
    /// </summary>
    private void Set(bool state)
    {
        if (mIsActive == state) return;
        if (group != 0 && state)
            foreach (var t in list.ToList()) if (t != this && t.group == group) t.Set(false);
        mIsActive = state;
        if (current == null)
        {
            var previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }
}

/// <summary>Activates and deactivates objects with the state of the toggle beside it (tabs).</summary>
public class UIToggledObjects : MonoBehaviour
{
    public List<GameObject> activate = new List<GameObject>();
    public List<GameObject> deactivate = new List<GameObject>();

    private void Awake()
    {
        var toggle = GetComponent<UIToggle>();
        EventDelegate.Add(toggle.onChange, Toggle);
    }

    public void Toggle()
    {
        bool value = UIToggle.current.value;
        if (!enabled) return;
        foreach (var go in activate) if (go != null) go.SetActive(value);
        foreach (var go in deactivate) if (go != null) go.SetActive(!value);
    }
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    [SerializeField] protected string mValue = string.Empty;
    [SerializeField] protected string mDefaultText = string.Empty;

    public string value
    {
        get { return mValue; }
        // NGUI's setter also trims the text to the character limit and runs the input's onChange
        // delegates; this one only stores the text and shows it on the label, or the default text
        // when it is empty.
        set
        {
            mValue = value ?? string.Empty;
            if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
        }
    }
    public string defaultText
    {
        get { return mDefaultText; }
        set { mDefaultText = value; if (label != null && string.IsNullOrEmpty(mValue)) label.text = value; }
    }
}

/// <summary>A callback, or a method of a component by name (which Instantiate remaps like Unity's serialized delegates).</summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();
    [SerializeField] private MonoBehaviour mTarget;
    [SerializeField] private string mMethodName;
    public bool oneShot;
    [NonSerialized] private Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

    public void Execute()
    {
        if (mCallback != null) { mCallback(); return; }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
        if (Lifecycle.Find(mTarget.GetType(), mMethodName, 0) == null) { Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName); return; }
        Lifecycle.Call(mTarget, mMethodName);
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToList())
        {
            if (d == null) continue;
            if (d.oneShot) list.Remove(d);
            d.Execute();
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        var d = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(d);
        return d;
    }
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        return Add(list, callback);
    }
}

/// <summary>A property or field of a component, by name.</summary>
[Serializable]
public class PropertyReference
{
    [SerializeField] private Component mTarget;
    [SerializeField] private string mName;

    public PropertyReference() { }
    public PropertyReference(Component target, string fieldName) { mTarget = target; mName = fieldName; }

    public Component target { get { return mTarget; } set { mTarget = value; } }

    private MemberInfo Member()
    {
        if (mTarget == null || string.IsNullOrEmpty(mName)) return null;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        return (MemberInfo)mTarget.GetType().GetProperty(mName, flags) ?? mTarget.GetType().GetField(mName, flags);
    }
    public object Get()
    {
        var m = Member();
        if (m is PropertyInfo) return ((PropertyInfo)m).GetValue(mTarget, null);
        if (m is FieldInfo) return ((FieldInfo)m).GetValue(mTarget);
        return null;
    }
    public bool Set(object value)
    {
        var m = Member();
        if (m is PropertyInfo && ((PropertyInfo)m).CanWrite) { ((PropertyInfo)m).SetValue(mTarget, value, null); return true; }
        if (m is FieldInfo) { ((FieldInfo)m).SetValue(mTarget, value); return true; }
        return false;
    }
}

/// <summary>Copies the source property to the target each frame while enabled.</summary>
public class PropertyBinding : MonoBehaviour
{
    public PropertyReference source = new PropertyReference();
    public PropertyReference target = new PropertyReference();

    private void Start() { UpdateTarget(); }
    private void Update() { UpdateTarget(); }
    /// <summary>
    /// NGUI's PropertyBinding lets you choose when it updates and in which direction, including
    /// target to source and both ways; this one always copies source to target, at Start and on
    /// every Update.
    /// </summary>
    public void UpdateTarget()
    {
        if (source.target != null && target.target != null) target.Set(source.Get());
    }
}

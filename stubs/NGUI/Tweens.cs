// Stand-in for the NGUI user interface toolkit: tweens (value over the duration in Update, ending on
// the target, then onFinished), tables, scroll views, spring panels, centering and NGUITools.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public static UITweener current;
    public Method method = Method.Linear;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    [NonSerialized] private float mFactor;


    protected abstract void OnUpdate(float factor, bool isFinished);

    public void Sample(float factor, bool isFinished)
    {
        float f = Mathf.Clamp01(factor);
        // BounceIn and BounceOut have no case, so they run linearly; NGUI gives them a bounce
        // curve.
        switch (method)
        {
            case Method.EaseIn: f = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - f)); break;
            case Method.EaseOut: f = Mathf.Sin(0.5f * Mathf.PI * f); break;
            case Method.EaseInOut: f = f - Mathf.Sin(f * 2f * Mathf.PI) / (2f * Mathf.PI); break;
        }
        OnUpdate(f, isFinished);
    }


    private void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        // With a duration of zero or less the tween ends on its first Update; NGUI's delay and
        // loop styles are absent, so every tween here plays once forward.
        mFactor = duration > 0f ? mFactor + dt / duration : 1f;
        if (mFactor < 1f) { Sample(mFactor, false); return; }
        mFactor = 1f;
        Sample(1f, true);
        enabled = false;
        var before = current;
        current = this;
        EventDelegate.Execute(onFinished);
        current = before;
    }

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        var comp = go.GetComponent<T>() ?? go.AddComponent<T>();
        comp.mFactor = 0f;
        comp.duration = duration;
        comp.method = Method.Linear;
        comp.enabled = true;
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    private UIRect Rect { get { return GetComponent<UIRect>(); } }
    public float value { get { var r = Rect; return r != null ? r.alpha : 1f; } set { var r = Rect; if (r != null) r.alpha = value; } }
    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value; comp.to = alpha;
        return comp;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    public Color value { get { var w = GetComponent<UIWidget>(); return w != null ? w.color : Color.white; } set { var w = GetComponent<UIWidget>(); if (w != null) w.color = value; } }
    protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }
    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        var comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value; comp.to = color;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
    protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.value; comp.to = pos;
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
    protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value; comp.to = scale;
        return comp;
    }
}

/// <summary>Lays its active children out top to bottom by their widgets' heights.</summary>
public class UITable : MonoBehaviour
{
    public delegate void OnReposition();
    public OnReposition onReposition;
    public Vector2 padding = Vector2.zero;

    public List<Transform> GetChildList()
    {
        return transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
    }

    public void Reposition()
    {
        float y = 0;
        // Children stay in sibling order in one column, and each takes only its own widget's
        // height (zero without one), where NGUI measures all widgets under a child; with padding.y
        // 5 and heights 40 and 20 they land at y -5 and -55.
        foreach (var t in GetChildList())
        {
            var w = t.GetComponent<UIWidget>();
            int h = w != null ? w.height : 0;
            t.localPosition = new Vector3(t.localPosition.x, y - padding.y, t.localPosition.z);
            y -= h + padding.y * 2f;
        }
        if (onReposition != null) onReposition();
    }

    private void Start() { Reposition(); }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public Movement movement = Movement.Horizontal;
    /// <summary>
    /// Custom movement allows neither direction here; NGUI allows a direction when customMovement
    /// is nonzero on that axis.
    /// </summary>
    public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
    public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

/// <summary>Moves its panel to the target position over time (here: at once, in the next Update).</summary>
public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;
    /// <summary>
    /// strength has no effect here; NGUI uses it as the spring's rate.
    /// </summary>
    private void Update() { transform.localPosition = target; enabled = false; }
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        var sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
        sp.target = pos; sp.strength = strength; sp.enabled = true;
        return sp;
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject { get; private set; }
    public void CenterOn(Transform target)
    {
        if (target == null) return;
        centeredObject = target.gameObject;
        var panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (panel != null)
            SpringPanel.Begin(panel.gameObject, panel.transform.localPosition - panel.transform.InverseTransformPoint(target.position), 8f);
    }
}

public static class NGUITools
{
    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        var child = new GameObject(typeof(T).Name);
        child.layer = go.layer;
        child.transform.SetParent(go.transform, false);
        var w = child.AddComponent<T>();
        var widgets = go.GetComponentsInChildren<UIWidget>(true);
        w.depth = widgets.Length == 0 ? 0 : widgets.Max(x => x.depth) + 1;
        return w;
    }

    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        var box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
        UpdateWidgetCollider(box, true);
        return box;
    }

    public static void UpdateWidgetCollider(BoxCollider box, bool considerInactive)
    {
        if (box == null) return;
        var w = box.GetComponent<UIWidget>();
        if (w == null) return;
        var o = w.pivotOffset;
        box.center = new Vector3((0.5f - o.x) * w.width, (0.5f - o.y) * w.height, 0);
        box.size = new Vector3(w.width, w.height, 0);
    }

    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj == null) return;
        var go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        UnityEngine.Object.Destroy(obj);
    }

    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        return UnityEngine.Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => (c.cullingMask & mask) != 0);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (var t = go == null ? null : go.transform; t != null; t = t.parent)
        {
            var c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }

}

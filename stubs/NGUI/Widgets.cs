// Stand-in for the NGUI user interface toolkit: rectangles, widgets, labels, sprites, textures,
// panels, atlases and fonts. Widgets keep their state (text, color, alpha, depth, size, pivot,
// sprite, enabled); nothing is drawn. UIRect carries the members this game's NGUI copy added
// (width, height, pivotOffset, onRectChanged, SetRectLikePro, Pivot).
using System;
using System.Collections.Generic;
using System.Linq;
using ACE.UI.Layout;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    /// <summary>Raised with what changed when the rectangle moves or resizes.</summary>
    public event Action<UIRect, ChangeType> onRectChanged;

    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;

    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }
    public UIRect parent { get { return transform.parent == null ? null : NGUITools.FindInParents<UIRect>(transform.parent.gameObject); } }

    public virtual float alpha { get; set; } = 1f;
    public virtual int width { get { return mWidth; } set { SetSize(value, mHeight); } }
    public virtual int height { get { return mHeight; } set { SetSize(mWidth, value); } }
    public virtual Pivot pivot { get { return mPivot; } set { var before = pivotOffset; mPivot = value; var after = pivotOffset; transform.localPosition += new Vector3((after.x - before.x) * mWidth, (after.y - before.y) * mHeight); } }

    /// <summary>Where the pivot lies in the rectangle: (0,0) bottom left, (1,1) top right.</summary>
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2(p % 3 * 0.5f, 1f - p / 3 * 0.5f);
        }
    }

    private void SetSize(int w, int h)
    {
        var changes = ChangeType.None;
        if (w != mWidth) changes |= ChangeType.Width | ChangeType.Left | ChangeType.Right | ChangeType.Size;
        if (h != mHeight) changes |= ChangeType.Height | ChangeType.Top | ChangeType.Bottom | ChangeType.Size;
        mWidth = Math.Max(w, 2); mHeight = Math.Max(h, 2);
        if (changes != ChangeType.None) RaiseRectChanged(changes);
    }

    /// <summary>The left, top, right and bottom edges' centres, in the space of relativeTo.</summary>
    public virtual Vector3[] GetSides(Transform relativeTo)
    {
        var o = pivotOffset;
        float x0 = -o.x * mWidth, y0 = -o.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
        float cx = (x0 + x1) * 0.5f, cy = (y0 + y1) * 0.5f;
        var sides = new[] { new Vector3(x0, cy), new Vector3(cx, y1), new Vector3(x1, cy), new Vector3(cx, y0) };
        for (int i = 0; i < 4; i++)
        {
            sides[i] = transform.TransformPoint(sides[i]);
            if (relativeTo != null) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
        }
        return sides;
    }

    /// <summary>Places the rectangle so that its edges lie at these coordinates of its parent's space.</summary>
    public void SetRectLikePro(float left, float top, float right, float bottom)
    {
        var before = GetSides(transform.parent);
        var o = pivotOffset;
        mWidth = Mathf.RoundToInt(right - left);
        mHeight = Mathf.RoundToInt(top - bottom);
        var s = transform.localScale;
        transform.localPosition = new Vector3(left + o.x * (right - left) * s.x, bottom + o.y * (top - bottom) * s.y, transform.localPosition.z);
        var after = GetSides(transform.parent);
        var changes = ChangeType.None;
        if (before[0].x != after[0].x) changes |= ChangeType.Left;
        if (before[2].x != after[2].x) changes |= ChangeType.Right;
        if (before[1].y != after[1].y) changes |= ChangeType.Top;
        if (before[3].y != after[3].y) changes |= ChangeType.Bottom;
        if (changes != ChangeType.None) RaiseRectChanged(changes);
    }

    protected void RaiseRectChanged(ChangeType changes) { if (onRectChanged != null) onRectChanged(this, changes); }
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }
    public int renderQueue = 3000;
}

public class UIWidget : UIRect
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mDepth;
    public bool autoResizeBoxCollider;
    private UIDrawCall m_DrawCall;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    /// <summary>
    /// Never null here, because an instance is made on first use; NGUI's draw call belongs to the
    /// panel and is null until the widget is drawn.
    /// </summary>
    public UIDrawCall drawCall { get { return m_DrawCall ?? (m_DrawCall = new UIDrawCall()); } }
    public void ParentHasChanged() { }
    public virtual void MarkAsChanged() { }
}

public class UIFont : MonoBehaviour { }

public class UILabel : UIWidget
{
    public enum Crispness { Never, OnDesktop, Always }
    [SerializeField] protected string mText = string.Empty;
    public UIFont bitmapFont;
    public Font trueTypeFont;
    public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;

    public string text { get { return mText; } set { mText = value ?? string.Empty; } }
}

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
}

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public Type type = Type.Simple;
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
    public Shader shader;
}

public class UIPanel : UIRect
{
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    public int depth;
    public override float alpha { get; set; } = 1f;
    /// <summary>
    /// Always the panel's own size; NGUI returns the clip region's size only when clipping, and the
    /// screen size otherwise.
    /// </summary>
    public Vector2 GetViewSize() { return new Vector2(width, height); }
    /// <summary>Without clipping every widget is visible; with it, the widget's centre must lie in the panel.</summary>
    public bool IsVisible(UIWidget w)
    {
        // TextureMask, SoftClip and ConstrainButDontClip all clip here, and clip offset, softness
        // and parent panels are ignored; in NGUI ConstrainButDontClip hides nothing, and a widget
        // counts as visible once any part of it overlaps.
        if (clipping == UIDrawCall.Clipping.None) return w.gameObject.activeInHierarchy;
        var c = transform.InverseTransformPoint(w.transform.position);
        var o = pivotOffset;
        return w.gameObject.activeInHierarchy && c.x >= -o.x * width && c.x <= (1 - o.x) * width && c.y >= -o.y * height && c.y <= (1 - o.y) * height;
    }
    public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
    public static readonly List<UIRoot> list = new List<UIRoot>();
    public int manualHeight = 1136;
    public float GetPixelSizeAdjustment(int height) { return height <= 0 ? 1f : (float)manualHeight / height; }
    private void OnEnable() { list.Add(this); }
    private void OnDisable() { list.Remove(this); }
}

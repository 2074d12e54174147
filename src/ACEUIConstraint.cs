/*
 * Ties one attribute of a UI rect (an edge, a size or a center) to an attribute of another rect,
 * in the form x = received * Multiplier + Constant. The result is adjusted by a relation and
 * optional limits, then written back as new edges. A constraint stays inert until SetupConstraint
 * supplies two callbacks: one that vetoes updates, and one that reports whether another constraint
 * pins the opposite edge. While subscribed, it listens to the other rect's onRectChanged. Any
 * update that cannot run yet (not set up, disabled, paused or vetoed) is remembered in
 * m_UpdateRequired. It is replayed on enable, on unpause or through UpdateConstraintIfRequired.
 */
using UnityEngine;
using ACE.UI.Layout;
using ACE.Extensions.Unity;

[System.Serializable]
public class ACEUIConstraint {

    #region Callbacks

    /// <summary>
    /// Raised after a successful UpdateConstraint has written the new edges.
    /// </summary>
    public delegate void OnConstraintUpdated(ACEUIConstraint constraint);

    /// <summary>
    /// Returning false defers the update; the constraint marks itself as needing one instead.
    /// </summary>
    public delegate bool IsUpdateRequiredCallback(ACEUIConstraint constraint);

    /// <summary>
    /// Returns true when another constraint already pins the edge opposite to the attribute, and
    /// puts that constraint's attribute into outEdge; SetValue then stretches the rect instead of
    /// moving it.
    /// </summary>
    public delegate bool IsConstrainedCallback(ACEUIConstraint constraint, ConstraintAttribute attribute, out ConstraintAttribute outEdge);

    #endregion Callbacks

    #region Events
    

    public OnConstraintUpdated onConstraintUpdated;

    #endregion Events

    private IsUpdateRequiredCallback isUpdateRequiredCallback;
    private IsConstrainedCallback isConstrainedCallback;

    /// <summary>
    /// When true, the constraint disables itself after its first successful update.
    /// </summary>
    public bool ExecuteOnce = false;
    [HideInInspector]
    [SerializeField]
    private bool m_Paused = false;
    private bool m_IsSetup = false;
    /// <summary>
    /// Set whenever an update was skipped for a deferrable reason, and cleared only at the end of a
    /// completed UpdateConstraint.
    /// </summary>
    private bool m_UpdateRequired = false;

    #region ConstraintVariables

    [HideInInspector]
    [SerializeField]
    private UIRect m_OnRect = null;
    [SerializeField]
    private UIRect m_ToOtherRect = null;
    [SerializeField]
    private ConstraintAttribute m_AttributeAssigned = ConstraintAttribute.None;
    [SerializeField]
    private AttributeRelation m_Relation = AttributeRelation.Equal;
    [SerializeField]
    private ConstraintAttribute m_AttributeReceived = ConstraintAttribute.None;
    /// <summary>
    /// Zero means no upper limit, so zero itself cannot be used as a limit.
    /// </summary>
    [SerializeField]
    private int m_MaxLimit = 0;
    [SerializeField]
    private int m_MinLimit = 0;
    [SerializeField]
    private float m_Multiplier = 1;
    [SerializeField]
    private int m_Constant = 0;
    [Range(0, 1000)][SerializeField][HideInInspector]
    private int m_Priority = 1000;
    [HideInInspector][SerializeField]
    private bool m_Enabled = true;
    

    /// <summary>
    /// Corners cached by the last UpdateConstraint, in the space of this rect's parent: index 0 is
    /// left x, 1 top y, 2 right x and 3 bottom y. Stays null until the first full update, which
    /// GetValueAssigned, GetValueReceived and FormulaDescription rely on.
    /// </summary>
    private Vector3[] m_RectSides;
    private Vector3[] m_OtherRectSides;
    #endregion ConstraintVariables
    #region Initialization
    public ACEUIConstraint(UIRect rect, UIRect otherRect) {
        m_OnRect = rect;
        m_ToOtherRect = otherRect;
    }

    public ACEUIConstraint() {
    }

    #endregion Initialization
    #region GettersSetters

    public bool Enabled {
        get { return m_Enabled; }
        set {
            if(value == m_Enabled) {
                return;
            }
            m_Enabled = value;
            // Enabling runs a pending setup if callbacks are known but setup has not completed,
            // subscribes to the other rect, and replays any deferred update.
            if(m_Enabled) {
                if(!m_IsSetup && isUpdateRequiredCallback != null) {
                    SetupConstraint(isUpdateRequiredCallback, isConstrainedCallback);
                }
                EnableConstraint();
                if(m_UpdateRequired) { UpdateConstraint(); }
            } else {
                DisableConstraint();
            }
        }
    }

    public bool Paused {
        get { return m_Paused; }
        set {
            if(m_Paused == value) {
                return;
            }
            m_Paused = value;
            // Only unpausing triggers work; pausing just makes later updates defer.
            if(!m_Paused) {
                UpdateConstraintIfRequired();
            }
        }
    }

    public bool IsValid { get { return Rect != null && OtherRect != null && AttributeReceived != ConstraintAttribute.None && AttributeAssigned != ConstraintAttribute.None; } }

    /// <summary>
    /// Renders the formula with the received attribute's current raw and final values, for example
    /// "x = 2 * 40 + 5 = 85" separated by tabs; empty until the first update has cached the other
    /// rect's sides.
    /// </summary>
    public string FormulaDescription {
        get {
            if(m_OtherRectSides == null || OtherRect == null) {
                return string.Empty;
            }
            float rawValue = GetValue(OtherRect, m_OtherRectSides, OtherWidth, OtherHeight, true);
            float value = GetValue(OtherRect, m_OtherRectSides, OtherWidth, OtherHeight);
            return string.Format("\tx = {0}\t*\t{1}\t+\t{2}\t=\t{3}", Multiplier, System.Math.Round(rawValue, 1), Constant, System.Math.Round(value, 1));
        }
    }

    public UIRect Rect {
        get { return m_OnRect; }
        set { m_OnRect = value; }
    }

    public UIRect OtherRect {
        get { return m_ToOtherRect; }
        set {
            // Moves the onRectChanged subscription from the old rect to the new one, so only the
            // current other rect drives updates.
            RemoveListener(m_ToOtherRect);
            m_ToOtherRect = value;
            m_ToOtherRect = value;
            if(m_ToOtherRect != null) {
                AddListener(m_ToOtherRect);
            }
        }
    }

    /// <summary>
    /// Each attribute and coefficient setter below ignores unchanged values and otherwise calls
    /// UpdateConstraint, which may apply immediately or only mark the update as pending.
    /// </summary>
    public ConstraintAttribute AttributeAssigned {
        get { return m_AttributeAssigned; }
        set {
            if(value == m_AttributeAssigned) {
                return;
            }
            m_AttributeAssigned = value;
            UpdateConstraint();
        }
    }

    public AttributeRelation Relation {
        get { return m_Relation; }
        set {
            if(value == m_Relation) {
                return;
            }
            m_Relation = value;
            UpdateConstraint();
        }
    }

    public ConstraintAttribute AttributeReceived {
        get { return m_AttributeReceived; }
        set {
            if(value == m_AttributeReceived) {
                return;
            }
            m_AttributeReceived = value;
            UpdateConstraint();
        }
    }

    public int MaxLimit {
        get { return m_MaxLimit; }
        set {
            if(value == m_MaxLimit) {
                return;
            }
            m_MaxLimit = value;
            UpdateConstraint();
        }
    }

    public int MinLimit {
        get { return m_MinLimit; }
        set {
            if(value == m_MinLimit) {
                return;
            }
            m_MinLimit = value;
            UpdateConstraint();
        }
    }

    public float Multiplier {
        get { return m_Multiplier; }
        set {
            if(value == m_Multiplier) {
                return;
            }
            m_Multiplier = value;
            UpdateConstraint();
        }
    }

    public int Constant {
        get { return m_Constant; }
        set {
            if(value == m_Constant) {
                return;
            } 
            m_Constant = value;
            UpdateConstraint();
        }
    }

    public int Priority {
        get { return m_Priority; }
        set {
            if(value == m_Priority) {
                return;
            }
            // The new value is compared before clamping to 0..1000, so 1500 is stored as 1000.
            value = value > 1000 ? 1000 : value < 0 ? 0 : value;
            m_Priority = value;
            UpdateConstraint();
        }
    }

    private float Top { get { return m_RectSides[1].y; } }
    private float Bottom { get { return m_RectSides[3].y; } }
    private float Right { get { return m_RectSides[2].x; } }
    private float Left { get { return m_RectSides[0].x; } }


    private int Width { get { return m_OnRect.width; } }
    private int Height { get { return m_OnRect.height; } }

    private int OtherWidth { get { return m_ToOtherRect.width; } }
    private int OtherHeight { get { return m_ToOtherRect.height; } }

    #endregion

    #region GettersSetters
    public float GetValueAssigned(bool rawValues = false) { 
        return GetValue(Rect, m_RectSides, Width, Height, rawValues);
    }

    public float GetValueReceived(bool rawValues = false) { 
        return GetValue(OtherRect, m_OtherRectSides, OtherWidth, OtherHeight, rawValues);
    }

    /// <summary>
    /// Picks the assigned attribute when rect is this constraint's own rect and the received
    /// attribute otherwise. rawValue returns the plain measurement; otherwise CalculateValue
    /// applies Multiplier and Constant. Left and Bottom subtract the constant, so a positive
    /// constant pushes every edge outward: left 10 with constant 8 gives 2, right 100 gives 108.
    /// </summary>
    private float GetValue(UIRect rect, Vector3[] sides, int width, int height, bool rawValue = false) {
        float value = 0.0f;
        int constantDirection = 1;
        // This rect's value is that of the assigned attribute, the other rect's that of the received one
        switch(rect == m_OnRect ? m_AttributeAssigned : m_AttributeReceived) {
            case ConstraintAttribute.None: return 0;
            case ConstraintAttribute.Left: value = sides[0].x; constantDirection = -1; break;
            case ConstraintAttribute.Right: value = sides[2].x; break;
            case ConstraintAttribute.Top: value = sides[1].y; break;
            case ConstraintAttribute.Bottom: value = sides[3].y; constantDirection = -1; break;
            case ConstraintAttribute.Width: value = width; break;
            case ConstraintAttribute.Height: value = height; break;
            case ConstraintAttribute.CenterX:
                // The center is the right edge minus half the width: right 100 and width 40 give
                // 80.
                value = sides[2].x - width * 0.5f;
                float halfWidth = width * 0.5f;
                if(!rawValue) {
                    // The center result scales the half-width from the left edge instead of
                    // scaling the position. With center 80, Multiplier 2 and Constant 5, this
                    // gives 80 + (40 - 20 + 5) = 105, that is left 60 + 40 + 5. rawValue is then
                    // forced true so CalculateValue is not applied a second time.
                    value = value + (halfWidth*Multiplier-halfWidth+Constant);
                    rawValue = true;
                }
                break;
            case ConstraintAttribute.CenterY:
                value = sides[1].y - height * 0.5f;
                float halfHeight = height * 0.5f;
                if(!rawValue) {
                    value = value + (halfHeight* Multiplier - halfHeight + Constant);
                    rawValue = true;
                }
                break;
            default: Debug.LogError(string.Format("Couldn't get value for attribute '{0}'", m_AttributeReceived)); return 0;
        }
        return rawValue ? value : CalculateValue(value, constantDirection);
    }

    /// <summary>
    /// Applies x * Multiplier + Constant * direction; with Multiplier 1.5, value 40 and Constant 4
    /// the result is 64.
    /// </summary>
    private float CalculateValue(float value, int constantDirection = 1) { 
        return value * m_Multiplier + (m_Constant*constantDirection);
    }

    /// <summary>
    /// Takes the target value plus the current four edges and rewrites only the edges affected by
    /// the assigned attribute. When the opposite edge is pinned by another constraint, only the
    /// assigned edge moves, so the rect stretches. Otherwise the rect moves and keeps its Width or
    /// Height. Requires SetupConstraint to have supplied the constrained callback.
    /// </summary>
    private void SetValue(float value, float top, float bot, float left, float right) {
        ConstraintAttribute outEdge = ConstraintAttribute.None;
        bool isConstrained = isConstrainedCallback(this, AttributeAssigned, out outEdge);
        switch(AttributeAssigned) {
            case ConstraintAttribute.None: break;
            case ConstraintAttribute.Left:
                if(isConstrained) {
                    left = value;
                } else {
                    left = value;
                    right = value + Width;
                }
                break;
            case ConstraintAttribute.Right:
                if(isConstrained) {
                    right = value;
                } else {
                    left = value - Width;
                    right = value;
                }
                break;
            case ConstraintAttribute.Top:
                if(isConstrained) {
                    top = value;
                } else {
                    top = value;
                    bot = value - Height;
                }
                break;
            case ConstraintAttribute.Bottom:
                if(isConstrained) {
                    bot = value;
                } else {
                    top = value + Height;
                    bot = value;
                }                
                break;
            case ConstraintAttribute.Width:
                // Width of current rect
                float diffX = value - Width;
                if(isConstrained) {
                    // A pinned left edge grows the rect to the right; any other pinned edge grows
                    // it to the left.
                    if(outEdge == ConstraintAttribute.Left) {
                        right += diffX;
                    } else {
                        left -= diffX;
                    }
                } else {
                    // Without a pin, the pivot splits the growth: pivot x 0 keeps left fixed and
                    // moves right by 20, pivot 1 keeps right fixed, and 0.5 moves each side by 10.
                    left -= Mathf.Lerp(0, diffX, Rect.pivotOffset.x);
                    right += Mathf.Lerp(diffX, 0, Rect.pivotOffset.x);
                }
                break;
            case ConstraintAttribute.Height:
                float diffY = value - Height;
                if(isConstrained) {
                    if(outEdge == ConstraintAttribute.Top) {
                        bot -= diffY;
                    } else {
                        top += diffY;
                    }
                } else {
                    // Pivot y 0 keeps the bottom fixed and raises the top by the whole difference;
                    // pivot 1 keeps the top fixed.
                    bot -= Mathf.Lerp(0, diffY, Rect.pivotOffset.y);
                    top += Mathf.Lerp(diffY, 0, Rect.pivotOffset.y);
                }
                break;
            case ConstraintAttribute.CenterX:
                    // Center targets always move the rect and never consult the pinned-edge
                    // result.
                    left = value - (Width * 0.5f);
                    right = value + (Width * 0.5f);
                break;
            case ConstraintAttribute.CenterY:
                    top = value + (Height * 0.5f);
                    bot = value - (Height * 0.5f);
                break;
            default: Debug.LogError(string.Format("Couldn't set value for attribute '{0}'", m_AttributeAssigned)); break;
        }
        RecalculateRect(top, bot, left, right);
    }

    #endregion

    #region Logic

    /// <summary>
    /// Rounds each edge to one decimal, so 12.34 becomes 12.3, then passes them to SetRectLikePro
    /// in left, top, right, bottom order.
    /// </summary>
    private void RecalculateRect(float top, float bot, float left, float right) {
        top = (float)System.Math.Round(top, 1);
        bot = (float)System.Math.Round(bot, 1);
        left = (float)System.Math.Round(left, 1);
        right = (float)System.Math.Round(right, 1);
        Rect.SetRectLikePro(left, top, right, bot);
    }

    private void AddListener(UIRect rect) {
        if(!rect) {
            return;
        }
        // Removing first keeps the subscription single however often this runs.
        RemoveListener(rect);
        rect.onRectChanged += OnChange;
    }

    private void RemoveListener(UIRect rect) {
        if(!rect) {
            return;
        }
        rect.onRectChanged -= OnChange;
    }

    private void EnableConstraint() {
        // Unsubscribes before subscribing so that re-enabling never registers OnChange twice.
        DisableConstraint();
        AddListener(OtherRect);
    }

    private void DisableConstraint() {
        RemoveListener(OtherRect);
    }

    /// <summary>
    /// Filters change notifications from the other rect. An edge change matters only when the
    /// received attribute reads that edge, or a size or center that depends on it. A position
    /// change matters for center attributes, or when the IsInHierarchy check of the other rect's
    /// object against this rect's object fails. Any other change type always counts.
    /// </summary>
    private bool IsUpdateRequired(UIRect otherRect, ChangeType changes) {
        bool result = true;
        if(changes == ChangeType.Position) {
            result = !otherRect.cachedGameObject.IsInHierarchy(Rect.cachedGameObject) || AttributeReceived == ConstraintAttribute.CenterX || AttributeReceived == ConstraintAttribute.CenterY;
        }
        else if(changes == ChangeType.Left) {
            result = AttributeReceived == ConstraintAttribute.Left || AttributeReceived == ConstraintAttribute.Width || AttributeReceived == ConstraintAttribute.CenterX;
        }
        else if(changes == ChangeType.Right) {
            result = AttributeReceived == ConstraintAttribute.Right || AttributeReceived == ConstraintAttribute.Width || AttributeReceived == ConstraintAttribute.CenterX;
        }
        else if(changes == ChangeType.Top) {
            result = AttributeReceived == ConstraintAttribute.Top || AttributeReceived == ConstraintAttribute.Height || AttributeReceived == ConstraintAttribute.CenterY;
        }
        else if(changes == ChangeType.Bottom) {
            result = AttributeReceived == ConstraintAttribute.Bottom || AttributeReceived == ConstraintAttribute.Height || AttributeReceived == ConstraintAttribute.CenterY;
        }
        return result;
    }

    public void UpdateConstraintIfRequired() {
        if(m_UpdateRequired) {
            UpdateConstraint();
        }
    }

    public void UpdateConstraint() {
        // Checks are ordered so the veto callback is never invoked before setup; each failed check
        // defers the update rather than dropping it.
        if (!m_IsSetup || !Enabled || Paused || !isUpdateRequiredCallback(this)) {
            m_UpdateRequired = true;
            return;
        }
        // An invalid constraint (missing rect or attribute None) returns without marking a pending
        // update.
        if(!IsValid) {
            return;
        }
        // A rect scaled to zero is skipped, and a pending flag set earlier stays set.
        if(Rect.cachedTransform.lossyScale == Vector3.zero) {
            return;
        }
        // Both rects are measured in the space of this rect's parent, so the values being compared
        // share one coordinate system.
        m_RectSides = Rect.GetSides(Rect.cachedTransform.parent);
        m_OtherRectSides = OtherRect.GetSides(Rect.cachedTransform.parent);

        float definedValue = GetValue(OtherRect, m_OtherRectSides, OtherWidth, OtherHeight);
        float currentValue = GetValue(Rect, m_RectSides, Width, Height, true);
        switch(Relation) {
            case AttributeRelation.Equal:
                break;
            // EqualOrGreater keeps the larger of the current and target values, so a rect already
            // at 150 with target 120 stays at 150; EqualOrLess keeps the smaller.
            case AttributeRelation.EqualOrGreater:
                float currentValueGreaterOrEqual = currentValue;
                definedValue = currentValueGreaterOrEqual < definedValue ? definedValue : currentValueGreaterOrEqual;
                break;
            case AttributeRelation.EqualOrLess:
                float currentValueLessOrEqual = currentValue;
                definedValue = currentValueLessOrEqual > definedValue ? definedValue : currentValueLessOrEqual;
                break;
            default: Debug.LogError(string.Format("Couldn't handle constraint for relation '{0}'", Relation)); definedValue = currentValue; break;
        }

        // Limits apply after the relation; because the minimum is checked last, it wins when the
        // two limits conflict. With max 200, a target of 250 becomes 200.
        if(m_MaxLimit != 0 && definedValue > m_MaxLimit) {
            definedValue = MaxLimit;
        }
        if(m_MinLimit != 0 && definedValue < MinLimit) {
            definedValue = MinLimit;
        }

        SetValue(definedValue, Top, Bottom, Left, Right);

        if(onConstraintUpdated != null) { onConstraintUpdated(this); }
        // Setting Enabled to false unsubscribes from the other rect; the pending flag is still
        // cleared on the next line.
        if(ExecuteOnce) {
            Enabled = false;
        }
        m_UpdateRequired = false;
    }

    /// <summary>
    /// Reassigning Rect and OtherRect to themselves re-runs their setters, which rebuilds the
    /// onRectChanged subscription, for example after deserialization. The callbacks are stored
    /// before enabling, and m_IsSetup is set before the final UpdateConstraint so that the update
    /// is not deferred.
    /// </summary>
    public void SetupConstraint(IsUpdateRequiredCallback shouldUpdate, IsConstrainedCallback isConstrained) {
        Rect = Rect;
        OtherRect = OtherRect;
        isUpdateRequiredCallback = shouldUpdate;
        isConstrainedCallback = isConstrained;
        if(Enabled) {
            EnableConstraint();
        }
        m_IsSetup = true;
        UpdateConstraint();
    }

    /// <summary>
    /// Unsubscribes and resets rects, callbacks and formula values to their defaults; Enabled,
    /// Paused and ExecuteOnce keep their current values.
    /// </summary>
    public void ClearConstraint() {
        DisableConstraint();
        m_IsSetup = false;
        m_OnRect = null;
        m_ToOtherRect = null;
        isUpdateRequiredCallback = null;
        isConstrainedCallback = null;
        m_AttributeReceived = ConstraintAttribute.None;
        m_Relation = AttributeRelation.Equal;
        m_MaxLimit = 0;
        m_MinLimit = 0;
        m_AttributeAssigned = ConstraintAttribute.None;
        m_Multiplier = 1;
        m_Constant = 0;
        m_Priority = 1000;
    }

    #endregion Logic

    #region Events


    /// <summary>
    /// Handler for the other rect's onRectChanged; the update still goes through the deferral
    /// checks in UpdateConstraint.
    /// </summary>
    private void OnChange(UIRect rect, ChangeType changes) {
        if(IsValid && IsUpdateRequired(rect, changes)) {
            UpdateConstraint();
        }
    }

    #endregion Events
}

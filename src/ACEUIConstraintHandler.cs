/*
 * Component that owns the ACEUIConstraint list for the UIRect on its own object. It wires each
 * constraint to this rect and, by default, to the nearest parent UIRect, and it supplies the two
 * callbacks the constraints need. The veto callback blocks updates while this handler or all
 * handlers are disabled. The pinned-edge callback searches sibling constraints for one fixing the
 * opposite edge. Unity enable and disable pause and resume the constraints, so changes made while
 * inactive are applied on re-enable. Static helpers update or disable constraints across object
 * hierarchies.
 */
using UnityEngine;
using ACE.UI.Layout;
using ACE.Extensions.Unity;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(UIRect))]
public class ACEUIConstraintHandler : ACEMonoBehaviour {
	
	private bool m_IsUpdating = false;
    private UIRect m_Rect;
    private UIRect m_DefaultOtherRect;
    /// <summary>
    /// Global disable shared by every handler and driven by a nesting counter: two sets to true
    /// followed by one set to false leave it disabled.
    /// </summary>
    private static bool s_AllDisabled = false;
    private static int s_AllDisabledCounter = 0;

    [SerializeField]
    private List<ACEUIConstraint> m_Constraints = new List<ACEUIConstraint>();


    [SerializeField]
    public bool m_AllDisabled = false;
    [SerializeField]
    public bool m_Disabled = false;
    [SerializeField]
    public bool m_Paused = false;
    public UIRect Rect {
        get {
            // Fetched lazily from the same object; setting a new rect rebinds every constraint
            // through SetupConstraints.
            if(m_Rect == null) {
                m_Rect = CachedGameObject.GetComponent<UIRect>();
            }
            return m_Rect;
        }
        set {
            m_Rect = value;
            SetupConstraints();
        }
    }

    public UIRect DefaultOtherRect {
        get {
            if(m_DefaultOtherRect == null) {
                // Defaults to the UIRect found with FindInParents from this object; used for
                // constraints that have no other rect.
                m_DefaultOtherRect = CachedGameObject.FindInParents<UIRect>();
            }
            return m_DefaultOtherRect;
        }
        set {
            m_DefaultOtherRect = value;
        }
    }

    public bool Paused {
        get { return m_Paused; }
        set {
            m_Paused = value;
            foreach(ACEUIConstraint constraint in m_Constraints) {
                constraint.Paused = m_Paused;
            }
        }
    }

    /// <summary>
    /// Returns a copy, so callers cannot change the list, and iteration over it survives changes
    /// made during the loop.
    /// </summary>
    public ACEUIConstraint[] Constraints { get { return m_Constraints.ToArray(); } }
	
	public bool Disabled {
		get { return m_Disabled; }
		set {
			m_Disabled = value;
		}
	}

    public static bool AllDisabled {
        get { return s_AllDisabled; }
        set {
            // A negative count pauses the editor through Debug.Break. Handlers are touched only
            // when the derived disabled state actually flips, and then every handler under each
            // UIRoot, inactive ones included, receives the new flag.
            s_AllDisabledCounter += value ? 1 : -1;
            if(s_AllDisabledCounter < 0) {
                Debug.Break();
            }

            bool newValue = s_AllDisabledCounter > 0;
            if(s_AllDisabled == newValue) {
                return;
            }
            s_AllDisabled = s_AllDisabledCounter > 0;
            ACEUIConstraintHandler[] handlers = null;
            foreach(UIRoot ui in UIRoot.list) {
                handlers = ui.GetComponentsInChildren<ACEUIConstraintHandler>(true);
                foreach(ACEUIConstraintHandler handler in handlers) {
                    handler.m_AllDisabled = s_AllDisabled;
                }
            }
        }
    }

    /// <summary>
    /// Adds four edge constraints pairing each edge with the same edge of the parent rect. Each
    /// pair's attributes are set after AddConstraint, and the constraint first becomes valid and
    /// updates when its received attribute is assigned.
    /// </summary>
    public ACEUIConstraint[] AddConstraintFillContainer() {
        ACEUIConstraint t = AddConstraint();
        ACEUIConstraint r = AddConstraint();
        ACEUIConstraint l = AddConstraint();
        ACEUIConstraint b = AddConstraint();
        t.AttributeAssigned = ConstraintAttribute.Top; t.AttributeReceived = ConstraintAttribute.Top;
        r.AttributeAssigned = ConstraintAttribute.Bottom; r.AttributeReceived = ConstraintAttribute.Bottom;
        l.AttributeAssigned = ConstraintAttribute.Left; l.AttributeReceived = ConstraintAttribute.Left;
        b.AttributeAssigned = ConstraintAttribute.Right; b.AttributeReceived = ConstraintAttribute.Right;
        return new List<ACEUIConstraint>() { t, r, l, b }.ToArray();
    }

    public ACEUIConstraint[] AddConstraintEqualSize() {
        ACEUIConstraint width = AddConstraint();
        ACEUIConstraint height = AddConstraint();
        width.AttributeAssigned = ConstraintAttribute.Width; width.AttributeReceived = ConstraintAttribute.Width;
        height.AttributeAssigned = ConstraintAttribute.Height; height.AttributeReceived = ConstraintAttribute.Height;
        return new List<ACEUIConstraint>() { width, height }.ToArray();
    }

    public ACEUIConstraint[] AddConstraintEqualCenter() {
        ACEUIConstraint cX = AddConstraint();
        ACEUIConstraint cY = AddConstraint();
        cX.AttributeAssigned = ConstraintAttribute.CenterX; cX.AttributeReceived = ConstraintAttribute.CenterX;
        cY.AttributeAssigned = ConstraintAttribute.CenterY; cY.AttributeReceived = ConstraintAttribute.CenterY;
        return new List<ACEUIConstraint>() { cX, cY }.ToArray();
    }

    /// <summary>
    /// New constraints target Rect.parent and are set up at once, but they stay invalid until both
    /// attributes are set.
    /// </summary>
    public ACEUIConstraint AddConstraint() {
        ACEUIConstraint newConstraint = new ACEUIConstraint(Rect, Rect.parent);
        return AddConstraint(newConstraint);
    }

    public ACEUIConstraint AddConstraint(ACEUIConstraint constraint) {
        m_Constraints.Add(constraint);
        constraint.SetupConstraint(ShouldUpdateConstraintCallback, IsConstrainedCallback);
        return constraint;
    }

    /// <summary>
    /// Clearing before removal unsubscribes the constraint from its other rect.
    /// </summary>
    public void RemoveConstraint(ACEUIConstraint constraint) {
        constraint.ClearConstraint();
        m_Constraints.Remove(constraint);
    }

    private void SetupConstraints() {
		foreach(ACEUIConstraint constraint in m_Constraints) {
            constraint.Rect = Rect;
            // A constraint keeps an existing other rect, and only falls back to the default when
            // this rect has a parent.
            if(constraint.OtherRect == null && Rect.parent != null) {
                constraint.OtherRect = DefaultOtherRect;
            }
            constraint.SetupConstraint(ShouldUpdateConstraintCallback, IsConstrainedCallback);
		}
	}

    /// <summary>
    /// Covers only active handlers under the app singleton's object, since GetComponentsInChildren
    /// is called without including inactive ones.
    /// </summary>
    public static void UpdateAllConstraints(bool onlyIfRequired = true) {
        UpdateAllConstraints(ACEMonoSingleton<ACEApp>.Instance.CachedGameObject, onlyIfRequired);
    }

    public static void UpdateAllConstraints(GameObject root, bool onlyIfRequired = true) {
        ACEUIConstraintHandler[] constraintHandlers = root.GetComponentsInChildren<ACEUIConstraintHandler>();
        foreach(ACEUIConstraintHandler handler in constraintHandlers) {
            handler.UpdateConstraints(onlyIfRequired);
        }
    }

    /// <summary>
    /// With onlyIfRequired, only constraints holding a deferred update are replayed; otherwise each
    /// one attempts a full update.
    /// </summary>
    public void UpdateConstraints(bool onlyIfRequired = true) {
        foreach(ACEUIConstraint constraint in m_Constraints) {
            if(onlyIfRequired) {
                constraint.UpdateConstraintIfRequired();
            } else {
                constraint.UpdateConstraint();
            }
        }
    }

    /// <summary>
    /// Treats attributes as flags: true when any enabled constraint assigns an attribute
    /// overlapping the mask.
    /// </summary>
    public bool IsConstrained(ConstraintAttribute attributes) {
        foreach(ACEUIConstraint constraint in m_Constraints) {
            if(!constraint.Enabled) {
                continue;
            }
            if((constraint.AttributeAssigned & attributes) != 0) {
                return true;
            }
        }
        return false;
    }

    public static void SetConstraintsEnabled(GameObject go, bool enabled, bool includeHierarchy = false) {
        ACEUIConstraintHandler handler = go.GetComponent<ACEUIConstraintHandler>();
        if(handler == null) {
            Debug.LogError(string.Format("No ACEUIConstraintHandler attached to gameObject '{0}'!", go.name), go);
            return;
        }
        handler.SetConstraintsEnabled(enabled, includeHierarchy);
    }

    /// <summary>
    /// Recursion visits only direct children that carry a handler, so deeper objects below a child
    /// without one are not reached.
    /// </summary>
    public void SetConstraintsEnabled(bool enabled, bool includeHierarchy = false) {
        Disabled = !enabled;
        if(!includeHierarchy) {
            return;
        }
        ACEUIConstraintHandler handler = null;
        foreach(Transform child in CachedTransform) {
            handler = child.GetComponent<ACEUIConstraintHandler>();
            if(handler != null) {
                handler.SetConstraintsEnabled(enabled, includeHierarchy);
            }
        }
    }

    #region UnityCalls

    private void OnEnable() {
        foreach(ACEUIConstraint constraint in Constraints) {
            constraint.Paused = false;
        }
    }

    /// <summary>
    /// Pausing makes updates defer while the component is inactive; OnEnable unpauses and so
    /// replays them.
    /// </summary>
    private void OnDisable() {
        foreach(ACEUIConstraint constraint in Constraints) {
            constraint.Paused = true;
        }
    }

    private void OnDestroy() {
        foreach(ACEUIConstraint constraint in m_Constraints) {
            constraint.ClearConstraint();
        }
        Rect.onRectChanged -= OnRectChanged;
    }

    static bool s_IsSetup = false;
	private void Start() {
        if(!s_IsSetup && m_AllDisabled) {
            s_IsSetup = true;
        }
		SetupConstraints();
	}

	#endregion UnityCalls

	#region Events

	private void OnRectChanged(UIRect rect, ChangeType changes) {
		// Guard against re-entry, since the constraint updates change this rect and can raise
		// another change notification.
		if(m_IsUpdating) {
			return;
		}
		m_IsUpdating = true;
		foreach(ACEUIConstraint constraint in m_Constraints) {
			
			constraint.UpdateConstraint();
		}
		m_IsUpdating = false;
	}

    #endregion Events

    #region Callbacks

    private bool ShouldUpdateConstraintCallback(ACEUIConstraint constraint) {
        // Returning false makes each constraint remember the update instead of applying it.
        if(Disabled || ACEUIConstraintHandler.AllDisabled) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Maps the edge to its opposite (Width to Left|Right, Height to Top|Bottom); centers and None
    /// are never reported as pinned. A sibling matches only when its whole assigned attribute lies
    /// inside that mask: for Width, a Left constraint matches and outEdge becomes Left, while a
    /// CenterX constraint does not. The first match in list order wins.
    /// </summary>
    private bool IsConstrainedCallback(ACEUIConstraint constraint, ConstraintAttribute edge, out ConstraintAttribute outEdge) {
        outEdge = ConstraintAttribute.None;
        ConstraintAttribute otherEdge = ConstraintAttribute.None;
        switch(edge) {
            case ConstraintAttribute.Top: otherEdge = ConstraintAttribute.Bottom; break;
            case ConstraintAttribute.Bottom: otherEdge = ConstraintAttribute.Top; break;
            case ConstraintAttribute.Left: otherEdge = ConstraintAttribute.Right; break;
            case ConstraintAttribute.Right: otherEdge = ConstraintAttribute.Left; break;
            case ConstraintAttribute.Width: otherEdge = ConstraintAttribute.Left | ConstraintAttribute.Right; break;
            case ConstraintAttribute.Height: otherEdge = ConstraintAttribute.Top | ConstraintAttribute.Bottom; break;
            default: return false;
        }
        foreach(ACEUIConstraint otherConstraint in m_Constraints) {
            if(otherConstraint == constraint || !otherConstraint.Enabled || otherConstraint.AttributeAssigned == ConstraintAttribute.None) {
                continue;
            }
            if((otherEdge & otherConstraint.AttributeAssigned) == otherConstraint.AttributeAssigned) {
                outEdge = otherConstraint.AttributeAssigned;
                return true;
            }
        }
        return false;
    }

    #endregion Callbacks
}

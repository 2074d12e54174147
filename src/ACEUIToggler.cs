/*
 * Switches which one of a list of objects is shown by fading the current one out and the new one
 * in with alpha tweens. ToggleTo picks the target by index or by name. CurrentGOIndex changes at
 * once, but CurrentGO changes only when the fade-out tween finishes, and onToggleFinished is
 * raised at that point. OnAwake disables the component if any slot is empty, and
 * OnScreenWillAppear hides every object except the current one.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class ACEUIToggler : ACEMonoBehaviour
{
    [SerializeField]
    int m_NrOfObjects;

    [SerializeField]
    GameObject[] m_ToggleableObjects;
    [SerializeField]
    [ACEIgnore]
    UIDragScrollView m_DraggablePanel;
    public event Action<GameObject> onToggleFinished;
    
    [SerializeField]
    GameObject m_CurrentGO;

    GameObject m_PreviousGO;

    [SerializeField]
    float m_ToggleDuration = 0.3f;

    public GameObject CurrentGO
    {
        get
        {
            return m_CurrentGO;
        }
    }

    public int CurrentGOIndex
    {
        get;
        private set;
    }

    public int Count
    {
        get
        {
            return m_ToggleableObjects.Length;
        }
    }

    public void ToggleTo(int index, bool animate = true)
    {
        if (index >= m_ToggleableObjects.Length || index < 0)
        {
            Debug.LogError("Index out of bounds! (" + index + ")", this);
            return;
        }

        var toggleTo = m_ToggleableObjects[index];
        this.CurrentGOIndex = index;
        // With animate false, the 0.001 second tweens still finish through the same callback, so
        // CurrentGO is still set only when the fade-out ends.
        this.Toggle(m_CurrentGO, toggleTo, animate ? m_ToggleDuration : 0.001f);
    }

    public void ToggleTo(string objectName, bool animate)
    {
        GameObject toggleTo = null;
        int i = 0;
        // The first object whose name matches wins; CurrentGOIndex is set before the same-object
        // check in Toggle.
        foreach (GameObject go in m_ToggleableObjects)
        {
            if (go.name == objectName)
            {
                toggleTo = go;
                this.CurrentGOIndex = i;
                break;
            }
            ++i;
        }

        if (toggleTo == null)
        {
            Debug.LogError("ToggleObject " + "'" + objectName + "'" + " not found!", this);
            return;
        }
        
        this.Toggle(m_CurrentGO, toggleTo, animate ? m_ToggleDuration : 0.001f);
    }

    void Toggle(GameObject toggleFrom, GameObject toggleTo, float duration)
    {
        if (toggleFrom == toggleTo)
        {
            Debug.LogError("Can't toggle from and to same gameObject!", this);
            return;
        }

        // The target is activated first so its fade-in is visible while the old object fades out.
        toggleTo.SetActive(true);

        var tween = TweenAlpha.Begin(toggleFrom, duration, 0f);
        // Set replaces any callbacks already on this tween's onFinished list, so starting a new
        // toggle from the same object leaves only the newest completion.
        EventDelegate.Set(tween.onFinished,
            () =>
            {
                m_CurrentGO = toggleTo;
                toggleFrom.SetActive(false);
                if (onToggleFinished != null)
                {
                    onToggleFinished(toggleTo);
                }
            }
        );
        
        TweenAlpha.Begin(toggleTo, duration, 1f);
    }

    protected override void OnAwake()
    {
        foreach (var go in m_ToggleableObjects)
        {
            if (go == null)
            {
                Debug.LogError("Each swoppable gameObject must be set!", this);
                this.enabled = false;
                break;
            }
        }
    }

    /// <summary>
    /// Deactivates every listed object except CurrentGO.
    /// </summary>
    void OnScreenWillAppear(ACETransitionParameter transParam)
    {
        foreach (GameObject toggle in m_ToggleableObjects)
        {
            if (toggle == m_CurrentGO)
            {
                continue;
            }

            toggle.SetActive(false);
        }
    }
}

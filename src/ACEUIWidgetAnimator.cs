/*
 * Copies the serialized m_Color into the widget every frame while the Animation plays, and once
 * more when playback stops, so the colour set by the last frame is applied. It also runs in the
 * editor.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Animation))]
public class ACEUIWidgetAnimator : ACEMonoBehaviour
{
    [SerializeField]
    UIWidget m_Widget;

    Animation m_Animation;

    UIWidget Widget
    {
        get
        {
            if (m_Widget == null)
            {
                m_Widget = GetComponent<UIWidget>();
            }

            return m_Widget;
        }
    }

    Animation Animation
    {
        get
        {
            if (m_Animation == null)
            {
                m_Animation = GetComponent<Animation>();
            }

            return m_Animation;
        }
    }

    bool m_IsPlaying = false;

    [SerializeField]
    Color m_Color = Color.white;

    protected override void OnAwake()
    {
        // A widget set in the inspector is kept; otherwise one is looked up on this object.
        if (m_Widget != null)
        {
            return;
        }

        m_Widget = GetComponent<UIWidget>();

        // Without a widget the component turns itself off.
        if (m_Widget == null)
        {
            Debug.LogError("No widget attached to gameObject!", this);
            this.enabled = false;
        }
    }

    void LateUpdate()
    {
        if (this.Animation.isPlaying)
        {
            this.Widget.color = m_Color;
            m_IsPlaying = true;
        }
        else
        {
            // m_IsPlaying makes this final write happen once after playback ends instead of every
            // frame.
            if (m_IsPlaying)
            {
                this.Widget.color = m_Color;
                m_IsPlaying = false;
            }
        }
    }
}

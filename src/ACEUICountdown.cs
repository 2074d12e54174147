/*
 * Runs a countdown in Update and fires timed events as the remaining time drops to each event's
 * time; each event sets a label's text and scales it in. StartCounter sorts the events by
 * descending time, queues them and enables the component. Update subtracts the frame time,
 * performs the head event once the remaining time reaches its time, and calls StopCounter at zero,
 * which invokes and clears the finish callback. With m_StartOnEnable set, Awake leaves the
 * component enabled and OnEnable starts a run with the inspector duration.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using UnityEngine;

public class ACEUICountdown : MonoBehaviour
{
    public delegate void        VoidDelegate();
    private VoidDelegate        onFinished;

    [SerializeField]
    private bool                    m_StartOnEnable = false;

    [SerializeField]
    private float                   m_Duration = 3;
    [SerializeField]
    private ACEUICountdownEvent[]   m_Events = new ACEUICountdownEvent[0];

    private Queue<ACEUICountdownEvent> m_EventQueue = new Queue<ACEUICountdownEvent>();

    private float                   m_RemainingTime = -1;

    private ACEUICountdownEvent		m_CurrentEvent;

    private bool m_HasEvent,
                 m_Started = false;

    public void StartCounter (float duration, VoidDelegate onFinished)
    {
        this.onFinished = onFinished;

        m_RemainingTime = duration;
        m_Started       = true;

        Array.Sort(m_Events, 
            (ACEUICountdownEvent e1, ACEUICountdownEvent e2) =>
                {
                    // Comparing e2 to e1 sorts by descending time, so the event with the largest
                    // time, which is reached first while counting down, is dequeued first; times
                    // 1, 3, 2 queue as 3, 2, 1.
                    return e2.time.CompareTo(e1.time);
                });

        m_EventQueue.Clear();
        foreach (var e in m_Events)
        {
            m_EventQueue.Enqueue(e);
        }
        m_HasEvent     = m_EventQueue.Count > 0;
        if (m_HasEvent)
            m_CurrentEvent = m_EventQueue.Dequeue();

        enabled = true;
    }

    public void StopCounter ()
    {
        // Does nothing unless a run is active. The callback is cleared after it is invoked, so it
        // fires once per start.
        if ( !m_Started )
            return;

        if (onFinished != null)
            onFinished();
        onFinished      = null;

        m_RemainingTime = -1;
        m_Started       = false;

        enabled = false;
    }

    void Awake ()
    {
        // Keeps Update from running until StartCounter is called, unless start-on-enable is
        // configured.
        enabled = m_StartOnEnable;
    }

    void Update ()
    {
        if ( !m_Started )
            return;

        m_RemainingTime     -= Time.deltaTime;
        if (m_HasEvent)
        {
            // At most one event is performed per frame, and once the remaining time reaches zero
            // StopCounter ends the run, so any events still queued are not performed.
            if (m_CurrentEvent.time >= m_RemainingTime)
            {
				m_CurrentEvent.Perform();

                m_HasEvent = m_EventQueue.Count > 0;
                if (m_HasEvent)
                    m_CurrentEvent = m_EventQueue.Dequeue();
            }
        }

        if ( m_RemainingTime <= 0 )
            StopCounter();
    }

    void OnEnable ()
    {
        if (m_StartOnEnable && !m_Started)
            StartCounter(m_Duration, null);
    }
}

[Serializable]
public class ACEUICountdownEvent
{
	[SerializeField]
	private UILabel m_Label;
	
    public float			time;
    public ACELocalizedString	text;

    public void Perform()
    {
		m_Label.text = text.Text;
		
		// The tween targets the label's current scale and then starts from almost zero, so the
		// label grows in over 0.3 seconds.
		var tween = TweenScale.Begin(m_Label.gameObject, 0.3f, m_Label.cachedTransform.localScale);
		
		tween.from = Vector3.one * 0.0001f;
    }
}

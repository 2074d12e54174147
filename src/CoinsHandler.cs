/*
 * Shows each store balance change as a reason line and a counting label, one change at a time.
 * Changes that arrive while the label is still counting wait in m_Events, and each finished count
 * replays the next queued change through OnCoinsChanged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


//used to show an outsider about coins changes num.
public class CoinsHandler : ACEMonoBehaviour
{
	[SerializeField] private UILabel m_ReasonLabel;
	[SerializeField] private float m_IncrementDuration = 3f;
	[SerializeField] private ACEUIPlayAnimation m_Animation;
	[SerializeField] private ACEUILabelIncrementer m_LabelIncrementer;

	private class CoinsChangedEvent
	{
		public int total;
		public int change;
		public string reason = string.Empty;
		public CoinsChangedEvent(int total, int change, string reason)
		{
			this.total = total;
			this.change = change;
			this.reason = reason;
		}
	}

	private Queue<CoinsChangedEvent> m_Events = new Queue<CoinsChangedEvent>();

	private void OnCoinsChanged(int total, int change, string reason)
	{
		if (m_LabelIncrementer.IsIncrementing)
		{
			m_Events.Enqueue(new CoinsChangedEvent(total, change, reason));
		}
		else
		{
			int absChange = Mathf.Abs(change);
			// The count starts from the balance before the change and never below zero: total 150
			// with change 50 starts at 100 and counts up by 50.
			int trueTotal = Mathf.Max(0, total - change);
			// Only non-negative changes get a '+', because negative ones already carry their minus
			// sign.
			this.m_ReasonLabel.text = string.Format("{0} {1}{2}¶", reason, (change >= 0 ? "+" : string.Empty), change.ToString());
			m_LabelIncrementer.Value = trueTotal;
			// Changes smaller than 10 in size count for half the duration, so 1.5 s instead of the
			// default 3 s.
			m_LabelIncrementer.StartIncrement(change, absChange < 10 ? m_IncrementDuration * 0.5f : m_IncrementDuration, false);
			
			if (change != 0)
			{
				m_Animation.PlayAnimation(() => { });
			}
		}
	}

	void OnIncrementFinished(ACEUILabelIncrementer incrementer, float newValue, float startValue, bool increased)
	{
		if (m_Events.Count == 0) {
			return;
		}

		var evt = m_Events.Dequeue();
		OnCoinsChanged(evt.total, evt.change, evt.reason);
	}

	void Start()
	{
		m_LabelIncrementer.onIncrementFinishedDelegate += OnIncrementFinished;
		StoreHandler.OnInventoryBalanceChange += OnCoinsChanged;
	}

	void OnDestroy()
	{
		StoreHandler.OnInventoryBalanceChange -= OnCoinsChanged;
	}
}

/*
 * Singleton that gathers every ACEAchievement on its own GameObject and initializes those not yet
 * permanently complete. It relays their events through onAchievementCompleted and
 * onAchievementChanged. Enabled, auto-validated, incomplete achievements form an active list
 * sorted by update delay. LateUpdate drives that list with TryValidate each frame, drops entries
 * once they are permanently complete, and disables itself when none remain. FinalizeAM resets
 * every achievement and lets Initialize run again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ACEAchievementManager : ACEMonoSingleton<ACEAchievementManager> {
	#region Serialized Fields

	[SerializeField]
	private bool m_InitializeOnAwake = true;

	#endregion
	#region Fields

	private ACEAchievement[] m_AllAchievements;
	public ACEAchievement[] Achievements {
		get {
			if(m_AllAchievements == null) {
				// Cached on first access, so components added afterwards are not picked up.
				m_AllAchievements = CachedGameObject.GetComponents<ACEAchievement>();
			}
			return m_AllAchievements;
		}
	}

	private List<ACEAchievement> m_ActiveAchievements = new List<ACEAchievement>();

	public bool HasAchievements
	{
	    get
	    {
	        return m_ActiveAchievements.Count > 0;
	    }
	}

	private ACEAchievement m_CurrentAchievement;


	private bool m_Initialized = false;
	#endregion
	#region Methods

	protected void Initialize () {
		if(m_Initialized) {
			return;
		}

		Debug.Log("Initializeing achievements...", this);

		m_ActiveAchievements.Clear();

		foreach(var achievement in Achievements) {
			// The active-list test runs before achievement.Initialize, so it uses the enabled and
			// completion state from before that call.
			if(achievement.enabled && achievement.ValidateAutomatically && !achievement.IsPermanentlyCompleted) {
				m_ActiveAchievements.Add(achievement);
			}

			if(!achievement.IsPermanentlyCompleted) {
				achievement.Initialize();
				// These forwarding subscriptions are dropped when ACEAchievement.Reset clears the
				// achievement's events.
				achievement.onCompleted 	+= (obj) => { if(onAchievementCompleted != null) { onAchievementCompleted(obj); } };
				achievement.onStateChanged 	+= (obj) => { if(onAchievementChanged != null) { onAchievementChanged(obj); } };
			}
		}

		// Ascending by delay, so an achievement checked every 2 s is visited before one checked
		// every 10 s.
		m_ActiveAchievements.Sort((x,y) => x.UpdateDelayInSeconds.CompareTo(y.UpdateDelayInSeconds));
		enabled = HasAchievements;
		m_Initialized = true;
	}

	protected void FinalizeAM () {
		m_ActiveAchievements.Clear();

		foreach(var achievement in Achievements) {
			achievement.Reset();
		}

		enabled = false;
		m_Initialized = false;
	}
	#endregion
	#region Unity Lifecycle

	protected override void OnAwake () {
		if(m_InitializeOnAwake) {
			Initialize();
		}
	}

	private void LateUpdate () {
		for(var i = 0; i < m_ActiveAchievements.Count; i++) {
			m_CurrentAchievement = m_ActiveAchievements[i];
			
			m_CurrentAchievement.TryValidate(Time.deltaTime);

			if(m_CurrentAchievement.IsPermanentlyCompleted) {
				// The post-decrement makes the loop revisit index i, which now holds the element
				// that shifted down, so none is skipped.
				m_ActiveAchievements.RemoveAt(i--);
			}
			
			if(!HasAchievements) {
				m_CurrentAchievement = null;
				enabled = false;
			}
		}
	}
	#endregion
	#region Event Handling

	public event Action<ACEAchievement> onAchievementCompleted;
	public event Action<ACEAchievement> onAchievementChanged;
	#endregion
}

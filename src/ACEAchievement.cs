/*
 * Base component for a levelled achievement. A subclass's IsCompleted reports whether the current
 * level is met and a progress percentage. TryValidate adds up frame time and checks no more often
 * than UpdateDelayInSeconds. Each success raises CurrentLevel until passing MaxLevel makes the
 * achievement permanently complete. Changes to level, progress or completion raise onStateChanged,
 * and a rising level raises onCompleted. Initialize must run first; with m_AutoSave set it hooks
 * ACEStorage saving and loading. Reset unhooks those listeners, clears the listeners and state,
 * and saves the cleared values.
 */
using UnityEngine;
using System;

public abstract class ACEAchievement : ACEMonoBehaviour {
	#region Inspector Serialized Fields

	[SerializeField]
	protected int m_AchievementID = -1;
	public int AchievementID {
		get { return m_AchievementID; }
	}

	[SerializeField]
	protected bool m_ValidateAutomatically = true;
	public bool ValidateAutomatically {
		get { return m_ValidateAutomatically; }
	}

	[SerializeField]
	protected float m_UpdateDelayInSeconds = 10f;
	public float UpdateDelayInSeconds {
		get { return m_UpdateDelayInSeconds; }
	}

	[SerializeField]
	protected int m_NrOfLevels = 1;

	[SerializeField]
	private bool m_AutoSave;

	[SerializeField]
	private bool m_ValidateNow;
	#endregion

	#region Fields

	private bool m_IsPermanentlyCompleted;
	public bool IsPermanentlyCompleted {
		get { return m_IsPermanentlyCompleted; }
		// Besides raising onStateChanged, this disables the component while complete and forces
		// progress to 100, which can raise onStateChanged a second time.
		protected set {
			var was = m_IsPermanentlyCompleted;
			m_IsPermanentlyCompleted = value;

			if(onStateChanged != null && m_IsPermanentlyCompleted != was) {
				onStateChanged(this);
			}

			enabled = !m_IsPermanentlyCompleted;
			if(m_IsPermanentlyCompleted) {
				ProgressPercentage = 100;
			}
		}
	}

	private int m_CurrentLevel = 1;
	public int CurrentLevel {
		get { return m_CurrentLevel; }
		protected set {
			var was = m_CurrentLevel;
			m_CurrentLevel = value;

			if(onStateChanged != null && was != m_CurrentLevel) {
				onStateChanged(this);
			}

			// Only a rising level counts as a completion. Reset writes the backing fields
			// directly, so it raises neither event.
			if(onCompleted != null && m_CurrentLevel > was) {
				onCompleted(this);
			}
		}
	}

	public int PreviousLevel {
		// Clamped at 1: level 3 gives 2, and level 1 gives 1.
		get { return CurrentLevel > 1 ? CurrentLevel-1 : 1; }
	}

	public int MaxLevel {
		get { return m_NrOfLevels; }
	}

	private int m_ProgressPercentage;
	public int ProgressPercentage {
		get { return m_ProgressPercentage; }
		protected set {
			var was = m_ProgressPercentage;
			m_ProgressPercentage = value;

			if(onStateChanged != null && was != m_ProgressPercentage) {
				onStateChanged(this);
			}
		}
	}

	private float m_TimeSinceLastValidation = 0f;
	#endregion
	#region Methods

	public void Initialize () {
		// OnReset runs before the storage listeners are registered, so subclass state is cleared
		// before any later load fills it.
		OnReset();
		if(m_AutoSave) {
			ACEStorage.RegisterSavingListener(InternalOnSave);
			ACEStorage.RegisterLoadedListener(InternalOnLoad);
		}

		// The flag can already be true here only if something set it earlier, such as a load
		// through InternalOnLoad.
		if(IsPermanentlyCompleted) {
			enabled = false;
			Debug.Log("Achievement '" + ClassName + "' is already done.", CachedGameObject);
		} else {
			OnStart();
		}
	}

	public void Reset () {
		ACEStorage.UnregisterSavingListener(InternalOnSave);
		ACEStorage.UnregisterLoadedListener(InternalOnLoad);

		onStateChanged = null;
		onCompleted = null;

		m_ProgressPercentage = 0;
		m_CurrentLevel = 1;
		m_IsPermanentlyCompleted = false;

		OnReset();
		InternalOnSave(null);
	}

	public bool TryValidate (float deltaTime) {
		if(IsPermanentlyCompleted) {
			Debug.LogWarning("Achievement '" + ClassName + "' (id: " + AchievementID + ") can't be validated, it is already permanently completed!", this);
			return false;
		}

		// Example with a 10 s delay and 0.016 s frames: it returns false until about 625 calls
		// have summed to 10, then checks once and starts counting from 0 again.
		m_TimeSinceLastValidation += deltaTime;
		if(m_TimeSinceLastValidation < m_UpdateDelayInSeconds) {
			return false;
		}

		m_TimeSinceLastValidation = 0f;

		int progressPercentage;
		if(IsCompleted(m_CurrentLevel, out progressPercentage)) {
			ProgressPercentage = 100;

			var prevLevel = CurrentLevel;
			var nextLevel = prevLevel + 1;

			Debug.Log("Completed achievement '" + ClassName + "'! \n Completed level '" + prevLevel + "' of '" + MaxLevel + "'.", CachedGameObject);

			// With MaxLevel 3, completing level 3 gives nextLevel 4, so the level stays at 3 and
			// the achievement becomes permanent. Completing level 1 moves to level 2 with progress
			// reset to 0.
			if(nextLevel > MaxLevel) {
				CurrentLevel = MaxLevel;
				IsPermanentlyCompleted = true;
				OnCompleted(prevLevel, MaxLevel);
			} else {
				ProgressPercentage = 0;
				CurrentLevel = nextLevel;
				OnCompleted(prevLevel, MaxLevel);
				// Re-checks the new level at once, so several levels already met complete in one
				// call, one level per recursive step.
				Validate();
			}

			// Saves after every completed level, whether or not m_AutoSave registered the
			// listeners.
			InternalOnSave(null);
			return true;
		} else {
			ProgressPercentage = progressPercentage;
		}

		return false;
	}

	public void Validate () {
		// float.MaxValue pushes the accumulated time past any delay, so the check runs at once;
		// the timer is then set back to 0.
		TryValidate(float.MaxValue);
	}
	#endregion
	#region Virtual Methods

	protected abstract bool IsCompleted (int currentLevel, out int progressPercentage);
	
	protected abstract void OnCompleted (int currentLevel, int totalCompletion);
	#endregion
	#region Abstracts

	protected abstract void OnStart ();
	
	protected abstract void OnReset ();
	
	protected abstract void OnSave ();
	
	protected abstract void OnLoad ();
	#endregion
	#region Events

	private void InternalOnSave (string filename) {
		ACEStorage.SetValue(m_CurrentLevel, "m_CurrentLevel", this);
		ACEStorage.SetValue(m_ProgressPercentage, "m_Progress", this);
		ACEStorage.SetValue(m_IsPermanentlyCompleted, "m_IsPermanentlyCompleted", this);

		OnSave();
	}
	
	private void InternalOnLoad (string filename) {
		// These write the backing fields directly, skipping the property setters, so a load raises
		// no events and does not change enabled.
		ACEStorage.GetAndSetValue("m_CurrentLevel", this, ref m_CurrentLevel);
		ACEStorage.GetAndSetValue("m_Progress", this, ref m_ProgressPercentage);
		ACEStorage.GetAndSetValue("m_IsPermanentlyCompleted", this, ref m_IsPermanentlyCompleted);

		OnLoad();
	}
	#endregion
	#region Event Handling

	public event Action<ACEAchievement> onCompleted;
	
	public event Action<ACEAchievement> onStateChanged;
	#endregion
}

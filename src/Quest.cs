/*
 * Base class for reward quests. Subclasses supply click behaviour and an availability test, and
 * call CompleteQuest when done. Click runs OnBeforeClick, then runs OnClick only if IsAvailable is
 * true. VerifyAvailablity resets counters by the time since the current cycle's first completion,
 * applies the repeat limit, asks the subclass, and notifies only on change. CompleteQuest updates
 * the streak and counters, re-verifies, pays through OnQuestComplete and posts analytics; progress
 * is saved and loaded through ACEStorage.
 */
using System;
using UnityEngine;

public abstract class Quest : MonoBehaviour, IStorable
{
    #region Declarations

    /// <summary>
    /// A Daily quest's repeat count resets this many hours after the first completion of its cycle.
    /// </summary>
    private const double NEW_DAY_AFTER_HOURS = 12.0;

    [SerializeField]
    protected QuestType m_Type;

    /// <summary>
    /// The empty default handlers let Invoke run safely with no subscribers.
    /// </summary>
    public event Action<Quest, bool> OnAvailabilityChange = (a, b) => { };

    public event Action<Quest, int> OnQuestComplete = (a, b) => { };

    [SerializeField]
    protected string m_TitleKey;

    [SerializeField]
    protected string m_DescriptionKey;

    [SerializeField]
    protected string m_IconName;

    [SerializeField]
    protected Color m_Color;

    [SerializeField]
    protected int m_MaxRepeatCount;

    [SerializeField]
    protected int m_RewardAmount;

    protected int m_CurrentDailyConsecutiveCount;

    protected bool m_IsAvailable;

    protected int m_CurrentRepeatCount;

    /// <summary>
    /// This stays true until the first completion. While it is true, both day checks return early,
    /// so AddHours is never applied to DateTime.MaxValue, which would throw.
    /// </summary>
    private bool m_IsFirstCompleteTime = true;
    private DateTime m_FirstCompleteTime = DateTime.MaxValue;

    public enum QuestType
    {
        Daily,
        Once
    }

    #endregion

    #region Public

    public QuestType Type
    {
        get
        {
            return m_Type;
        }
        private set
        {
            m_Type = value;
        }
    }

    public virtual string Title
    {
        get
        {
            return ACELocalizationManager.GetString(m_TitleKey);
        }
    }

    public virtual string Description
    {
        get
        {
            return ACELocalizationManager.GetString(m_DescriptionKey);
        }
    }

    public virtual string IconName
    {
        get
        {
            return m_IconName;
        }
    }

    public Color Color
    {
        get
        {
            return m_Color;
        }
    }

    public int MaxRepeatCount
    {
        get
        {
            return m_MaxRepeatCount;
        }
        private set
        {
            m_MaxRepeatCount = value;
        }
    }

    public int RewardAmount
    {
        get
        {
            return m_RewardAmount;
        }
        private set
        {
            m_RewardAmount = value;
        }
    }

    public int CurrentDailyConsecutiveCount
    {
        get
        {
            return m_CurrentDailyConsecutiveCount;
        }
        private set
        {
            m_CurrentDailyConsecutiveCount = value;
        }
    }

    public bool IsAvailable
    {
        get
        {
            return m_IsAvailable;
        }
        private set
        {
            m_IsAvailable = value;
        }
    }

    #endregion

    #region Protected

    protected DateTime FirstCompleteTime
    {
        get
        {
            return m_FirstCompleteTime;
        }
        set
        {
            m_FirstCompleteTime = value;
        }
    }

    /// <summary>
    /// True once 12 hours have passed since the cycle's first completion; a first completion at
    /// 08:00 makes this true from 20:00.
    /// </summary>
    protected bool IsNewDay
    {
        get
        {
            if (m_IsFirstCompleteTime)
            {
                return false;
            }
            return DateTime.Now >= FirstCompleteTime.AddHours(NEW_DAY_AFTER_HOURS);
        }
    }

    /// <summary>
    /// True until 24 hours after the cycle's first completion, for example until 08:00 the next
    /// day; after that the streak resets.
    /// </summary>
    protected bool IsWithinNewDay
    {
        get
        {
            if (m_IsFirstCompleteTime)
            {
                return true;
            }
            return DateTime.Now < FirstCompleteTime.AddHours(24.0);
        }
    }

    protected void Init(QuestType type, int maxRepeatCount, int rewardAmount)
    {
        Type = type;
        MaxRepeatCount = maxRepeatCount;
        RewardAmount = rewardAmount;
    }

    protected abstract void OnBeforeClick();

    protected abstract void OnClick();

    protected abstract bool OnVerifyAvailability();

    #endregion

    #region Public

    public void Click()
    {
        // OnBeforeClick runs before the availability check so that subclasses can refresh
        // IsAvailable first.
        OnBeforeClick();
        if (!IsAvailable)
        {
            return;
        }
        OnClick();
    }

    public void VerifyAvailablity()
    {
        VerifyAvailablity(true);
    }

    public void VerifyAvailablity(bool notifyListeners)
    {
        bool lastAvailability = IsAvailable;

        // Only the count resets here; FirstCompleteTime moves on the next completion, when the
        // count is 0.
        if (Type == QuestType.Daily && IsNewDay)
        {
            m_CurrentRepeatCount = 0;
        }

        if (!IsWithinNewDay)
        {
            CurrentDailyConsecutiveCount = 0;
        }

        // At MaxRepeatCount the quest is unavailable for either type without asking the subclass;
        // with a maximum of 1, a Once quest closes after its first completion.
        bool hasReachedMaxOnceRepeat = (Type == QuestType.Once && m_CurrentRepeatCount >= MaxRepeatCount);
        bool hasReachedMaxDailyRepeat = (Type == QuestType.Daily && m_CurrentRepeatCount >= MaxRepeatCount);

        if (hasReachedMaxOnceRepeat || hasReachedMaxDailyRepeat)
        {
            lastAvailability = false;
        }
        else
        {
            lastAvailability = OnVerifyAvailability();
        }

        // With notifyListeners false the state still updates, but silently.
        if (lastAvailability != IsAvailable)
        {
            IsAvailable = lastAvailability;
            if (notifyListeners)
            {
                OnAvailabilityChange.Invoke(this, lastAvailability);
            }
        }
    }

    #endregion

    #region Protected

    protected void CompleteQuest()
    {
        CompleteQuest(-1);
    }

    protected void CompleteQuest(int reward)
    {
        // A late callback after availability was lost pays nothing.
        if (!IsAvailable)
        {
            return;
        }

        // The streak grows on a cycle's first completion within 24 hours of the previous cycle's
        // start, or from 0. Example: a completion at 08:00 gives a streak of 1. A check at 21:00
        // resets the count, so a completion at 22:00 makes the streak 2 and starts a new cycle at
        // 22:00.
        if ((m_CurrentRepeatCount == 0 && IsWithinNewDay) || m_CurrentDailyConsecutiveCount == 0)
        {
            CurrentDailyConsecutiveCount++;
        }

        if (m_CurrentRepeatCount == 0)
        {
            FirstCompleteTime = DateTime.Now;
            m_IsFirstCompleteTime = false;
        }

        // The count rises before the re-verify, so reaching the limit updates availability and
        // notifies listeners before the reward event fires.
        m_CurrentRepeatCount++;

        //Update availability for us and anyone listening (like monobehaviour)
        VerifyAvailablity();

        //Give reward to listeners
        if (reward == -1)
        {
            // -1 is a sentinel meaning the base RewardAmount.
            OnQuestComplete.Invoke(this, RewardAmount);
        }
        else
        {
            OnQuestComplete.Invoke(this, reward);
        }

        OnPostCompleteEvent();
    }

    /// <summary>
    /// The default completion event has no label; subclasses override it to add one or post other
    /// events.
    /// </summary>
    protected virtual void OnPostCompleteEvent()
    {
        ACEGAWrapper.PostEvent(new DrariNia.Game.Quest.Completed(this, null));
    }

    #endregion

    #region Serialization

    public virtual void OnSave(string filename)
    {
        // Keys are the field names scoped to this object; OnLoad must read the same keys.
        ACEStorage.SetValue<DateTime>(m_FirstCompleteTime, "m_FirstCompleteTime", this);
        ACEStorage.SetValue<int>(m_CurrentRepeatCount, "m_CurrentRepeatCount", this);
        ACEStorage.SetValue<int>(m_CurrentDailyConsecutiveCount, "m_CurrentDailyConsecutiveCount", this);
        ACEStorage.SetValue<bool>(m_IsAvailable, "m_IsAvailable", this);
        ACEStorage.SetValue<bool>(m_IsFirstCompleteTime, "m_IsFirstCompleteTime", this);
    }

    public virtual void OnLoad(string filename)
    {
        // All five values are restored, including the first-completion flag, so the day checks
        // continue from the saved cycle.
        ACEStorage.GetAndSetValue<DateTime>("m_FirstCompleteTime", this, ref m_FirstCompleteTime);
        ACEStorage.GetAndSetValue<int>("m_CurrentRepeatCount", this, ref m_CurrentRepeatCount);
        ACEStorage.GetAndSetValue<int>("m_CurrentDailyConsecutiveCount", this, ref m_CurrentDailyConsecutiveCount);
        ACEStorage.GetAndSetValue<bool>("m_IsAvailable", this, ref m_IsAvailable);
        ACEStorage.GetAndSetValue<bool>("m_IsFirstCompleteTime", this, ref m_IsFirstCompleteTime);
    }
    #endregion
}

/*
 * A singleton that owns every quest, tracks which ones are shown and pays rewards through
 * StoreHandler. On Awake it gathers the two dedicated quests, if set, and the serialized list into
 * m_AllQuests, then registers save and load. When ad frameworks initialize, it subscribes to each
 * quest, builds the visible list and refreshes. Refresh silently re-checks each quest and
 * republishes the visible list; it also runs whenever an interstitial ad caches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WIQuestHandler : ACEMonoSingleton<WIQuestHandler>, IStorable
{
    #region Declarations

    /// <summary>
    /// This event is static, so subscribers need no instance; the empty handler makes raising it
    /// safe.
    /// </summary>
    public static event Action<List<Quest>> OnVisibleQuestsRefreshed = (a) => { };

    [SerializeField]
    private List<Quest> m_Quests = new List<Quest>();

    [SerializeField]
    private DailyQuestionQuest m_DailyQuestionQuest;

    [SerializeField]
    private ShareOnFacebookQuest m_ShareOnFacebookQuest;

    /// <summary>
    /// Only m_Quests feeds the visible list; the two dedicated quests are in m_AllQuests but never
    /// shown through it.
    /// </summary>
    private List<Quest> m_VisibleQuests = new List<Quest>();
    private List<Quest> m_AllQuests = new List<Quest>();

    public List<Quest> VisibleQuests { get { return m_VisibleQuests; } }
    public ShareOnFacebookQuest ShareOnFacebookQuest { get { return m_ShareOnFacebookQuest; } }
    public DailyQuestionQuest DailyQuestionQuest { get { return m_DailyQuestionQuest; } }
    #endregion

    /// <summary>
    /// The dedicated quests are matched first. Others must match the exact runtime type, so the
    /// first match is returned, and null is returned if nothing matches.
    /// </summary>
    public T GetQuest<T>() where T : Quest
    {
        if (typeof(T) == typeof(DailyQuestionQuest))
        {
            return m_DailyQuestionQuest as T;
        }

        if (typeof(T) == typeof(ShareOnFacebookQuest))
        {
            return m_ShareOnFacebookQuest as T;
        }

        foreach (Quest quest in m_AllQuests)
        {
            if (typeof(T) == quest.GetType())
            {
                return quest as T;
            }
        }

        return null;
    }

    private void Start()
    {
        WIAdHandler.onCacheInterstitialSuccess += (WIAdHandler.AdProvider adProvider) =>
        {
            Refresh();
        };
    }

    public void Refresh()
    {
        foreach (Quest quest in m_AllQuests)
        {
            // Silent checks raise no OnAvailabilityChange, so the visible list is republished as
            // it stands.
            quest.VerifyAvailablity(false);
        }
        OnVisibleQuestsRefreshed(m_VisibleQuests);
    }

    #region Private

    private void setupListeners()
    {
        foreach (Quest quest in m_AllQuests)
        {
            // This check notifies before the handlers below are attached, so this handler does not
            // hear its result.
            quest.VerifyAvailablity();

            quest.OnQuestComplete += (Quest q, int reward) =>
            {
                // Every completion pays the reward into the store, labelled with the quest's
                // title.
                StoreHandler.GiveCurrency(reward, q.Title);
            };

            quest.OnAvailabilityChange += (Quest q, bool available) =>
            {
                // Daily quests stay listed while unavailable; Once quests are removed and the list
                // is republished.
                if (q.Type == Quest.QuestType.Once && !available)
                {
                    m_VisibleQuests.Remove(q);
                    OnVisibleQuestsRefreshed(m_VisibleQuests);
                }
            };
        }
    }

    private void setupVisibleQuests()
    {
        m_Quests.ForEach((Quest quest) =>
        {
            quest.VerifyAvailablity(false);
            // Daily quests are always listed; Once quests are listed only while available.
            if (quest.Type != Quest.QuestType.Once || quest.IsAvailable)
            {
                m_VisibleQuests.Add(quest);
            }
        });
    }

    private void addQuestsToList()
    {
        // Unassigned dedicated slots are skipped.
        if (m_DailyQuestionQuest != null)
        {
            m_AllQuests.Add(m_DailyQuestionQuest);
        }

        if (m_ShareOnFacebookQuest != null)
        {
            m_AllQuests.Add(m_ShareOnFacebookQuest);
        }

        m_AllQuests.AddRange(m_Quests);
    }

    #endregion

    #region Events

    protected override void OnAwake()
    {
        base.OnAwake();
        addQuestsToList();

        // Until this event fires, no listeners are attached here and the visible list is empty.
        WIAdHandler.onAdFrameworksInitialized += () =>
        {
            setupListeners();
            setupVisibleQuests();
            Refresh();
        };

        ACEStorage.RegisterSavingListener(OnSave);
        ACEStorage.RegisterLoadedListener(OnLoad);
    }

    #endregion
    #region Serialization

    public void OnSave(string filename)
    {
        // Saving and loading go to every quest in m_AllQuests.
        m_AllQuests.ForEach(quest => quest.OnSave(filename));
    }

    public void OnLoad(string filename)
    {
        m_AllQuests.ForEach(quest => quest.OnLoad(filename));
    }
    #endregion
}

/*
 * Holds the game's local data: per-mode queues of questions waiting to be shown, the user's own
 * questions, store item lists, misc settings, and answer and achievement counters. Questions come
 * from the server through DownloadMoreQuestions, which pages with cursors kept per language and
 * mode, into the current mode's queue. GetNextQuestion and PrepareQuestions draw from or top up
 * that queue, with special questions taken first by a running counter. DidAnswerQuestion and
 * SubmitAnswer update counters, raise achievement levels and send answers in batches. Counters,
 * cursors, queues and user questions are saved and restored through storage listeners registered
 * in OnAwake, and store, login, mode and push events keep the data current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ACE.Extensions.CSharp;
using Newtonsoft.Json.Linq;

public class LocalDB : ACEMonoSingleton<LocalDB>, IStorable
{
    /// <summary>
    /// Queue size below which GetNextQuestion starts a download and a game mode change starts
    /// PrepareQuestions.
    /// </summary>
    [SerializeField]
    private int m_QuestionsDownloadThreshold = 10;
    /// <summary>
    /// Has two roles: the batch size for sending answers in SubmitAnswer, and the queue size that
    /// PrepareQuestions tops up to.
    /// </summary>
    [SerializeField]
    private int m_QuestionsAnsweredThreshold = 20;

    /// <summary>
    /// Starting reward and threshold, copied in OnAwake only while the live values are still zero;
    /// each achievement level doubles both.
    /// </summary>
    [SerializeField]
    private int m_InitialAchievementReward = 3;
    [SerializeField]
    private int m_InitialAchievementRewardThreshold = 20;

    /// <summary>
    /// One queue per mode id, so switching modes keeps each mode's unshown questions.
    /// </summary>
    private Dictionary<string, Queue<Question>> m_QuestionsReadyQueueTable = new Dictionary<string, Queue<Question>>();

    /// <summary>
    /// Counts every answer across all modes; SubmitAnswer tests it against the special offer
    /// threshold.
    /// </summary>
    private int m_QuestionAnswerCountTotal;
    /// <summary>
    /// Index passed to SpecialQuestionHandler; it rises once per GetNextQuestion call, whether or
    /// not a question came out.
    /// </summary>
    private int m_QuestionCounter;

    private int m_CurrentLevel;

    /// <summary>
    /// Correct answers since the last level; the reward and threshold below stay zero until OnAwake
    /// fills them.
    /// </summary>
    private int m_AchievementProgressCount = 0;
    private int m_AchievementReward = 0;
    private int m_AchievementRewardThreshold = 0;

    /// <summary>
    /// Returns the current mode's queue, creating and storing an empty one on first access. With no
    /// mode it returns a new queue that is not stored, so anything enqueued into it is lost.
    /// </summary>
    public Queue<Question> QuestionsReadyQueue
    {
        get
        {
            if (CurrentMode == null)
            {
                return new Queue<Question>();
            }

            if (m_QuestionsReadyQueueTable.ContainsKey(CurrentMode.Id))
            {
                return m_QuestionsReadyQueueTable[CurrentMode.Id];
            }

            var queue = new Queue<Question>();
            m_QuestionsReadyQueueTable.Add(CurrentMode.Id, queue);
            return queue;
        }
    }

    public int QuestionCount { get { return QuestionsReadyQueue.Count; } }

    #region User questions list

    private ACEObservedList<Question> m_UserQuestions = new ACEObservedList<Question>();
    public ACEObservedList<Question> UserQuestions { get { return m_UserQuestions; } }

    #endregion // User questions list

    #region Item lists

    private ACEObservedList<BuyableColor> m_Colors = new ACEObservedList<BuyableColor>();
    public ACEObservedList<BuyableColor> Colors { get { return m_Colors; } }

    private ACEObservedList<BuyableMode> m_Modes = new ACEObservedList<BuyableMode>();
    public ACEObservedList<BuyableMode> Modes { get { return m_Modes; } }

    private ACEObservedList<BuyableCoinPack> m_CoinPacks = new ACEObservedList<BuyableCoinPack>();
    public ACEObservedList<BuyableCoinPack> CoinPacks { get { return m_CoinPacks; } }

    /// <summary>
    /// Default item, replaced when the store sends items to OnItemsChanged.
    /// </summary>
    private BuyableWriteQuestion m_BuyableWriteQuestion = new BuyableWriteQuestion("se.ace.simpletruths.write_question", 1, "!!some name", "!! some title!!!", "!!caption here!!!", "!!some bigger description here!!!");
    public BuyableWriteQuestion BuyableWriteQuestion { get { return m_BuyableWriteQuestion; } }

    #endregion // Item lists

    #region Misc Settings

    /// <summary>
    /// Assigning through the property raises OnMiscSettingsChange; changing fields of the held
    /// object does not.
    /// </summary>
    private MiscSettings m_MiscSettings = new MiscSettings(5, 25, 200, 300);
    public MiscSettings MiscSettings
    {
        get { return m_MiscSettings ; }
        set 
        { 
            m_MiscSettings = value;
            if (OnMiscSettingsChange != null)
            {
                OnMiscSettingsChange(m_MiscSettings);
            }
        }
    }

    #endregion // Misc Settings

    /// <summary>
    /// The setters of this and the following display properties discard the value; only the getters
    /// have effect.
    /// </summary>
    public string AchievementProgressString
    {
        // With 7 correct answers and a threshold of 20 this reads "7/20".
        get { return AchievementProgressCount + "/" + m_AchievementRewardThreshold; }
        set { }
    }

    public int AchievementProgressCount {
        get { return m_AchievementProgressCount; }
        set { m_AchievementProgressCount = value; }
    }
    public float AchievementProgress
    {
        get
        {
            // Guards the division before OnAwake sets the threshold; 5 of 20 gives 0.25.
            if (m_AchievementRewardThreshold == 0) { return 0f; }
            return (float)AchievementProgressCount / m_AchievementRewardThreshold;
        }
        set 
        {  }
    }

    public int TotalQuestionAnswered { 
        get { return m_QuestionAnswerCountTotal; }
        set { }
    }

    public int NextAchievementThreshold
    {
        get { return m_AchievementRewardThreshold; }
        set { }
    }

    public int NextAchievementThresholdSteps {
        // One more than the threshold, e.g. 21 for a threshold of 20.
        get { return m_AchievementRewardThreshold + 1; }
        set { }
    }

    /// <summary>
    /// Read from the game settings on each access; it can be null before the store has supplied
    /// modes, as the checks below allow.
    /// </summary>
    private BuyableMode CurrentMode { get { return ACESetting<GameSettings>.Instance.GameMode; } }

    private string CurrentLanguageCode { get { return ACEMonoSingleton<ACELocalizationManager>.Instance.CurrentLanguage.LanguageCode; } }

    /// <summary>
    /// Does nothing, and never calls the callback, when not logged in to Facebook. On failure the
    /// stored list is kept and the callback gets an empty list; on success the list is replaced and
    /// the callback gets the server's list. Either way the question held from SubmitQuestion is
    /// dropped.
    /// </summary>
    public void RefreshUserQuestions(Action<List<Question>> callback = null)
    {
        if (!FB.IsLoggedIn) { return; }

        Server.getUserQuestions(
            CurrentLanguageCode,
            FB.UserId,
            (success, questions) =>
            {
                if (!success)
                {
                    questions = new List<Question>();
                }
                else
                {
                    UserQuestions.ReplaceAll(questions);
                }

                if (m_PendingQuestion != null)
                {
                    m_PendingQuestion = null;
                }

                if (callback != null)
                {
                    callback(questions);
                }
            });
    }

    /// <summary>
    /// Delivers the next question through onFinished, either at once or after a download. A special
    /// question for the current counter wins; otherwise the ready queue is used, and a download
    /// starts whenever it holds fewer than the download threshold.
    /// </summary>
    public void GetNextQuestion(Action<Question> onFinished)
    {
        var nextQuestion = SpecialQuestionHandler.Instance.getQuestion(m_QuestionCounter);
        if (nextQuestion == null)
        {
            // Taken before the download starts: if the queue was empty, the caller is answered
            // from the download callback, getting null when nothing arrived; otherwise it is
            // answered at once below and the download only refills the queue.
            var wasEmpty = QuestionsReadyQueue.Count == 0;
            if (QuestionsReadyQueue.Count < ACEMonoSingleton<LocalDB>.Instance.m_QuestionsDownloadThreshold)
            {
                ACEMonoSingleton<LocalDB>.Instance.DownloadMoreQuestions(
                    CurrentMode,
                    (success) =>
                    {
                        if (wasEmpty)
                        {
                            if(QuestionsReadyQueue.Count > 0)
                            {
                                nextQuestion = QuestionsReadyQueue.Dequeue();
                            }

                            if (onFinished != null)
                            {
                                onFinished(nextQuestion);
                            }
                        }
                    }
                );
            }

            if(!wasEmpty && onFinished != null)
            {
                nextQuestion = QuestionsReadyQueue.Dequeue();
                onFinished(nextQuestion);
            }
        }
        else if (onFinished != null)
        {
            onFinished(nextQuestion);
        }

        m_QuestionCounter++;
    }

    #region Questions

    /// <summary>
    /// Stops overlapping PrepareQuestions runs; every exit path clears it.
    /// </summary>
    private bool m_IsPreparingQuestions = false;

    /// <summary>
    /// Answers waiting to be sent together by SubmitAnswer.
    /// </summary>
    private List<QuestionAnswerAndVote> m_QuestionsAnswered = new List<QuestionAnswerAndVote>();
    /// <summary>
    /// Ensures the current mode's queue holds at least m_QuestionsAnsweredThreshold questions, then
    /// reports true. It retries through async callbacks: with no mode it refreshes the store first,
    /// and with too few questions it downloads again, so with a threshold of 20 and downloads of 8
    /// questions, an empty queue takes three rounds. A call made while a run is active reports
    /// false at once.
    /// </summary>
    public void PrepareQuestions(Action<bool> onFinish = null)
    {
        if (m_IsPreparingQuestions)
        {
            Debug.LogWarning("Aldready preparing questions, skip...");
            if (onFinish != null)
            {
                onFinish(false);
            }

            return;
        }
        Debug.Log("Preparing questions...");

        m_IsPreparingQuestions = true;

        if (CurrentMode == null)
        {
            StoreHandler.Refresh(false, (success) =>
            {
                if (CurrentMode == null)
                {
                    Debug.LogError("Could not refresh mode! Success: " + success);
                    m_IsPreparingQuestions = false;
                    if (onFinish != null)
                    {
                        onFinish(false);
                    }
                }
                else
                {
                    Debug.Log("Modes refreshed, try prepare questions again...");
                    // The flag is cleared before the retry, or the retry would find it set and
                    // stop with false.
                    m_IsPreparingQuestions = false;
                    PrepareQuestions(onFinish);
                }
            });
            return;
        }
        else if (QuestionsReadyQueue.Count < m_QuestionsAnsweredThreshold)
        {
            Debug.Log("Not enough questions, download more...");
            int queuedBefore = QuestionsReadyQueue.Count;
            DownloadMoreQuestions(CurrentMode,
                (success) =>
                {
                    // A download that brings no questions ends the preparing, or it would go on forever
                    if (success && QuestionsReadyQueue.Count > queuedBefore)
                    {
                        m_IsPreparingQuestions = false;
                        PrepareQuestions(onFinish);
                    }
                    else
                    {
                        Debug.LogError("Could not download questions for mode: " + CurrentMode.Name);
                        m_IsPreparingQuestions = false;
                        if (onFinish != null)
                        {
                            onFinish(false);
                        }
                    }
                });
            return;
        }

        Debug.Log("Questions prepared!");
        m_IsPreparingQuestions = false;
        if (onFinish != null)
        {
            onFinish(true);
        }
    }

    /// <summary>
    /// Answer counts keyed by mode id, saved and loaded with the other counters.
    /// </summary>
    private Dictionary<string, uint> m_QuestionAnswerCountTable = new Dictionary<string, uint>();

    public void DidAnswerQuestion(Question question, bool answer)
    {
        // CorrectAnswer 0 makes answer true right and 1 makes false right; any other value counts
        // as wrong.
        var didAnswerCorrect = question.CorrectAnswer == 0 && answer || question.CorrectAnswer == 1 && !answer;
        Debug.LogWarning("Answered correct: " + didAnswerCorrect);
        UserHandler.CurrentUser.Stats.AddAnswer(question, didAnswerCorrect);

        // Needs a current mode, since its Id is read without a null check.
        if (!m_QuestionAnswerCountTable.ContainsKey(CurrentMode.Id))
        {
            m_QuestionAnswerCountTable.Add(CurrentMode.Id, 0);
        }
        // Every answer raises the per-mode and total counts; only correct ones advance
        // achievements.
        m_QuestionAnswerCountTable[CurrentMode.Id]++;
        m_QuestionAnswerCountTotal++;

        if(didAnswerCorrect)
        {
            AchievementProgressCount++;
            // Progress resets to zero on each level, so the modulo works as an equality test. With
            // reward 3 and threshold 20, the 20th correct answer shows level 1 with 20 to 40 and 3
            // to 6, then stores 6 and 40.
            if (AchievementProgressCount % m_AchievementRewardThreshold == 0)
            {
                m_CurrentLevel++;
                var newReward = m_AchievementReward * 2;
                var newRewardThreshold = m_AchievementRewardThreshold * 2;
                // The dialog receives the old values before they are replaced below; its callback
                // reads m_CurrentLevel when it runs and shows a video ad for any level other than
                // 1.
                ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<AchievementDialog>().Show(
                    m_CurrentLevel,
                    m_AchievementRewardThreshold,
                    newRewardThreshold,
                    m_AchievementReward,
                    newReward,
                    (dialog, buttonIndex) =>
                    {
                        if (m_CurrentLevel != 1)
                        {
                            WIAdHandler.ShowAd(WIAdHandler.AdType.Video, null);
                        }
                    }
                );

                m_AchievementReward = newReward;
                m_AchievementRewardThreshold = newRewardThreshold;
                AchievementProgressCount = 0;
            }
        }
    }

    /// <summary>
    /// Queues the answer with its vote and sends the batch once it reaches
    /// m_QuestionsAnsweredThreshold, e.g. the 20th answer sends 20 and empties the list. The
    /// special offer shows whenever the running total is a multiple of the offer threshold,
    /// including a total of 0; the total is raised in DidAnswerQuestion, so the order of the two
    /// calls decides which answer triggers it.
    /// </summary>
    public void SubmitAnswer(Question question, bool answer, QuestionAnswerAndVote.VoteType vote = QuestionAnswerAndVote.VoteType.None)
    {
        m_QuestionsAnswered.Add(new QuestionAnswerAndVote(CurrentLanguageCode, question, answer, (int)vote));

        // One analytics event without the vote and one with it.
        ACEGAWrapper.PostEvent(new DrariNia.Game.Vote(question, CurrentMode));
        ACEGAWrapper.PostEvent(new DrariNia.Game.Vote(question, CurrentMode, vote));

        if (m_QuestionsAnswered.Count >= m_QuestionsAnsweredThreshold)
        {
            Server.submitAnswersAndVotes(m_QuestionsAnswered);
            m_QuestionsAnswered.Clear();
        }

        // A threshold of 0 turns the offer off and keeps the modulo from dividing by zero.
        if (MiscSettings.SpecialOfferThreshold > 0
            && m_QuestionAnswerCountTotal % MiscSettings.SpecialOfferThreshold == 0
            && ACEMonoSingleton<StoreHandler>.Instance.BuyableItems != null
            && ACEMonoSingleton<StoreHandler>.Instance.BuyableItems.BuyableSpecialOffer != null)
        {
            ACEMonoSingleton<StoreHandler>.Instance.BuyableItems.BuyableSpecialOffer.Show();
        }
    }
    #endregion // Questions

    #region Write question

    /// <summary>
    /// Question last written by the user, held until RefreshUserQuestions next completes.
    /// </summary>
    private Question m_PendingQuestion;

    /// <summary>
    /// Randomly puts the gift first or second: Random.Range with ints excludes 100, so a roll of 51
    /// to 99 swaps the texts and sets CorrectAnswer to 1, while 0 to 50 keeps the order with 0. The
    /// server call has no callback; the local copy is kept as the pending question.
    /// </summary>
    public void SubmitQuestion(string gift, string curse)
    {
        var correctAnswer = 0;
        var random = UnityEngine.Random.Range(0, 100);
        if (random > 50)
        {
            var temp = gift;
            gift = curse;
            curse = temp;
            correctAnswer = 1;
        }
        var question = new Question(gift, curse);
        {
            question.CorrectAnswer = correctAnswer;
            question.CreatedBy = FB.UserId;
            question.IsApproved = false;
        };

        Server.submitQuestion(
            CurrentLanguageCode,
            FB.UserId,
            gift,
            curse,
            correctAnswer
        );

        m_PendingQuestion = question;
        UserHandler.CurrentUser.HasCreatedQuestionBefore = true;   
    }

    #endregion // Write question

    #region Private jazz 

    /// <summary>
    /// Paging cursors per "language:modeId" key, as a pair of latest and restart cursor; a key's
    /// first download sends two empty strings.
    /// </summary>
    private Dictionary<string, KeyValuePair<string, string>> m_CursorsTable = new Dictionary<string, KeyValuePair<string, string>>();

    /// <summary>
    /// Fetches questions for the mode in the current language from the stored cursors, then appends
    /// them shuffled to the current mode's queue. With no mode it asks the store to refresh and
    /// reports false.
    /// </summary>
    private void DownloadMoreQuestions(BuyableMode mode, Action<bool> onFinish = null)
    {
        if (mode == null)
        {
            Debug.LogWarning("Can't download yet, no mode set!");
            StoreHandler.Refresh();
            if (onFinish != null)
            {
                onFinish(false);
            }
            return;
        }

        Debug.Log(string.Format("Downloading new questions for languageCode {0} and mode {1}", CurrentLanguageCode, mode.Name));

        var cursors = new KeyValuePair<string, string>(string.Empty, string.Empty);
        var tableKey = string.Format("{0}:{1}", CurrentLanguageCode, mode.Id);
        if (m_CursorsTable.ContainsKey(tableKey))
        {
            cursors = m_CursorsTable[tableKey];
        }

        // Captured now so the callback can drop results that arrive after the language or mode
        // changed.
        var langCode = CurrentLanguageCode;
        var modeID = mode.Id;
        Server.getQuestionsMixed(
            langCode,
            modeID,
            cursors.Key,
            cursors.Value,
            delegate(bool success, string latestCursor, string restartCursor, List<Question> questions)
            {
                if (!success || langCode != CurrentLanguageCode || modeID != CurrentMode.Id /* Means it aldready been refreshed */)
                {
                    if (onFinish != null)
                    {
                        onFinish(false);
                    }
                    return;
                }

                // Stored under the current language and the passed mode, which the check above
                // proved match the request.
                this.m_CursorsTable.Set(string.Format("{0}:{1}", CurrentLanguageCode, mode.Id), new KeyValuePair<string, string>(latestCursor, restartCursor));

                // Order within a download is randomized before the questions join the back of the
                // queue.
                questions.Shuffle();
                foreach (var question in questions)
                {
                    this.QuestionsReadyQueue.Enqueue(question);
                }
                Debug.Log(string.Format("Downloaded {0} new questions for language {1} and mode {2}", questions.Count, CurrentLanguageCode, mode.Name));

                if (onFinish != null)
                {
                    onFinish(true);
                }
            }
        );
    }

    #endregion Private jazz 

    #region ACEStorable

    protected override void OnAwake()
    {
        base.OnAwake();

        // A zero value means nothing was set yet, so the inspector defaults apply.
        m_AchievementReward = m_AchievementReward == 0 ? m_InitialAchievementReward : m_AchievementReward;
        m_AchievementRewardThreshold = m_AchievementRewardThreshold == 0 ? m_InitialAchievementRewardThreshold : m_AchievementRewardThreshold;

        ACEStorage.RegisterSavingListener(OnSave, null);
        ACEStorage.RegisterLoadedListener(OnLoad, null);
        StoreHandler.OnInventoryItemsChange += OnItemsChanged;
        StoreHandler.OnInventoryCoinPacksChange += OnInventoryCoinPacksChange;
        ACEMonoSingleton<FacebookHandler>.Instance.OnFacebookLoginSucceed += OnFacebookLoginSucceed;
    }

    void Start()
    {
        ACESetting<GameSettings>.Instance.RegisterListener("GameMode", OnGameModeChanged, true);

        SingletonBase<Pushwoosh>.Instance.OnPushNotificationsReceived += OnPushNotificationsReceived;
    }

    public void OnSave(string filename)
    {
        // Keys match field names and must stay equal to the keys read in OnLoad.
        ACEStorage.SetValue<Dictionary<string, KeyValuePair<string, string>>>(m_CursorsTable, "m_CursorsTable", this);
        ACEStorage.SetValue<Dictionary<string, uint>>(m_QuestionAnswerCountTable, "m_QuestionAnswerCountTable", this);
        ACEStorage.SetValue<int>(m_QuestionAnswerCountTotal, "m_QuestionAnswerCountTotal", this);
        ACEStorage.SetValue<int>(m_CurrentLevel, "m_CurrentLevel", this);
        ACEStorage.SetValue<int>(m_AchievementProgressCount, "m_AchievementProgressCount", this);
        ACEStorage.SetValue<int>(m_AchievementReward, "m_AchievementReward", this);
        ACEStorage.SetValue<int>(m_AchievementRewardThreshold, "m_AchievementRewardThreshold", this);
        ACEStorage.SetValue<int>(m_QuestionCounter, "m_QuestionCounter", this);
        ACEStorage.SetValue<ACEObservedList<Question>>(m_UserQuestions, "m_UserQuestions", this);
        // Written as a table of queues but read back in OnLoad as a table of lists.
        ACEStorage.SetValue<Dictionary<string, Queue<Question>>>(m_QuestionsReadyQueueTable, "m_QuestionsReadyQueueTable", this);
    }

    /// <summary>
    /// Restores each saved value into its field, then rebuilds the question queues and notifies
    /// user-question observers.
    /// </summary>
    public void OnLoad(string filename)
    {
        ACEStorage.GetAndSetValue<Dictionary<string, KeyValuePair<string, string>>>("m_CursorsTable", this, ref m_CursorsTable);
        ACEStorage.GetAndSetValue<Dictionary<string, uint>>("m_QuestionAnswerCountTable", this, ref m_QuestionAnswerCountTable);
        ACEStorage.GetAndSetValue<int>("m_QuestionAnswerCountTotal", this, ref m_QuestionAnswerCountTotal);
        ACEStorage.GetAndSetValue<int>("m_CurrentLevel", this, ref m_CurrentLevel);
        ACEStorage.GetAndSetValue<int>("m_AchievementProgressCount", this, ref m_AchievementProgressCount);
        ACEStorage.GetAndSetValue<int>("m_AchievementReward", this, ref m_AchievementReward);
        ACEStorage.GetAndSetValue<int>("m_AchievementRewardThreshold", this, ref m_AchievementRewardThreshold);
        ACEStorage.GetAndSetValue<int>("m_QuestionCounter", this, ref m_QuestionCounter);
        ACEStorage.GetAndReplaceListValues<ACEObservedList<Question>>("m_UserQuestions", this, ref m_UserQuestions);

        Dictionary<string, List<Question>> values;
        // Add throws for a mode key already present, so this expects the queue table to be empty
        // when loading runs; each queue keeps the saved order.
        if (ACEStorage.GetValue<Dictionary<string, List<Question>>>("m_QuestionsReadyQueueTable", this, out values))
        {
            foreach (var table in values)
            {
                m_QuestionsReadyQueueTable.Add(table.Key, new Queue<Question>(table.Value));
            }
        }

        m_UserQuestions.NotifyChange();
    }
    #endregion // ACEStorable

    #region Event Callbacks
    /// <summary>
    /// The passed value is only logged; the check reads CurrentMode from the settings again. A mode
    /// with fewer queued questions than the download threshold gets PrepareQuestions with no
    /// callback.
    /// </summary>
    private void OnGameModeChanged(string property, object value)
    {
        var mode = value as BuyableMode;
        Debug.LogWarning("Mode changed to: " + (mode != null ? mode.Name : "null"));

        if (CurrentMode == null) { return; }
        if(QuestionsReadyQueue.Count < m_QuestionsDownloadThreshold)
        {
            Debug.Log("Gamemode changed and not enough questions were available, downloading more questions...");
            PrepareQuestions();
        }
    }

    /// <summary>
    /// Replaces the mode, color and coin pack lists with the store's and takes its write-question
    /// item.
    /// </summary>
    private void OnItemsChanged(BuyableItems buyableItems)
    {
        m_Modes.ReplaceAll(buyableItems.BuyableModes);
        m_Colors.ReplaceAll(buyableItems.BuyableColors);
        m_CoinPacks.ReplaceAll(buyableItems.BuyableCoinPacks);
        m_BuyableWriteQuestion = buyableItems.BuyableWriteQuestion;
    }

    private void OnInventoryCoinPacksChange(List<BuyableCoinPack> coinPacks)
    {
        m_CoinPacks.ReplaceAll(coinPacks);
    }

    private void OnFacebookLoginSucceed()
    {
        RefreshUserQuestions();
    }

    /// <summary>
    /// Expects a JSON object whose "u" field is itself a JSON string holding an integer "coins"; a
    /// parse failure is logged and grants nothing.
    /// </summary>
    private void OnPushNotificationsReceived(string payload)
    {
        try
        {
            var payloadJson = JObject.Parse(payload);
            var userData = JObject.Parse(payloadJson.Value<string>("u"));
            var coinsReward = userData.Value<int>("coins");
            StoreHandler.GiveCurrency(coinsReward, "Being awesome!");
        }
        catch(Exception e)
        {
            Debug.LogWarning(string.Format("Failed to parse payload into JObject: {0}, with exception: {1}", payload, e.Message));
        }
    }
    #endregion // Event Callbacks

    #region Misc Events

    /// <summary>
    /// Starts with an empty delegate, so raising it works with no subscribers.
    /// </summary>
    public event System.Action<MiscSettings> OnMiscSettingsChange = delegate { };

    #endregion // Misc Events
}

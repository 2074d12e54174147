using ACE;
using ACE.Extensions.PushwooshHelper;
using ACE.Navigation;
using ACE.UI;
using ACE.UI.Input;
using System;
using UnityEngine;

/// <summary>
/// The main screen which displays questions.
/// </summary>
public class MainScreen : ACEMonoBehaviour, IACEScreen, IStorable
{
	/// <summary>
	/// How long should we wait after the first question has been downloaded?
	/// </summary>
	[SerializeField]
	private float m_FirstQuestionDelay = 2.0f;

    /// <summary>
    /// Reference to the splashscreen game object.
    /// </summary>
    [SerializeField]
    private GameObject m_SplashscreenGO;

	/// <summary>
	/// Reference to the ad button.
	/// </summary>
	[SerializeField]
	private GameObject m_AdButtonGO;

    /// <summary>
    /// Comments button to use.
    /// </summary>
    [SerializeField]
	private UIButton m_CommentsButton;

    #region OnScreenDidAppear references
    /// <summary>
    /// The label for the gift statement.
    /// </summary>
    [SerializeField]
	private UILabel m_GiftLabel;

	/// <summary>
	/// The label for the curse statement.
	/// </summary>
	[SerializeField]
	private UILabel m_CurseLabel;
    #endregion

    #region OnScreenDidDisappear references
    /// <summary>
    /// The feedback on your answer (good / bad)
    /// </summary>
    [SerializeField]
	private UILabel m_AnswerFeedbackLabel;

	/// <summary>
	/// This answer feedback (The truth or the addiction)
	/// </summary>
	[SerializeField]
	private UILabel m_ThisAnswerLabel;

	/// <summary>
	/// That answer feedback (The truth or the addiction)
	/// </summary>
	[SerializeField]
	private UILabel m_ThatAnswerLabel;

	/// <summary>
	/// The percentage for the 'this' answer.
	/// </summary>
	[SerializeField]
	private UILabel m_ThisPercentageLabel;

	/// <summary>
	/// The percentage for the 'that' answer.
	/// </summary>
	[SerializeField]
	private UILabel m_ThatPercentageLabel;
	#endregion

	/// <summary>
	/// The upvote toggle.
	/// </summary>
	[SerializeField]
	private UIToggle m_UpvoteToggle;

	/// <summary>
	/// The downvote toggle.
	/// </summary>
	[SerializeField]
	private UIToggle m_DownvoteToggle;

	/// <summary>
	/// The share button.
	/// </summary>
	[SerializeField]
	private UIButton m_ShareButton;

	/// <summary>
	/// The upper (left) bubble.
	/// </summary>
	[SerializeField]
	private UISprite m_Bubble1;

	/// <summary>
	/// The lower (right) bubble.
	/// </summary>
	[SerializeField]
	private UISprite m_Bubble2;

	/// <summary>
	/// The background texture.
	/// </summary>
	[SerializeField]
	private UIWidget m_BackgroundTexture;

	/// <summary>
	/// The background color binding.
	/// </summary>
	[SerializeField]
	private PropertyBinding m_BackgroundColorBinding;

	/// <summary>
	/// How long should the backgorund fading take?
	/// </summary>
	[SerializeField]
	private float m_BackgroundFadeDuration = 0.2f;

	/// <summary>
	/// The wrong color.
	/// </summary>
	[SerializeField]
	private Color m_WrongColor = Color.red;

	/// <summary>
	/// The correct color.
	/// </summary>
	[SerializeField]
	private Color m_CorrectColor = Color.green;

	/// <summary>
	/// The intro animation.
	/// </summary>
	[SerializeField]
	private ACEUIPlayAnimation m_IntroAnimation;

	/// <summary>
	/// The next question animation.
	/// </summary>
	[SerializeField]
	private ACEUIPlayAnimation m_NextQuestionAnimation;

	/// <summary>
	/// The optional transition into the overview.
	/// </summary>
	[SerializeField]
	private ACEUINavigationTransition m_TransitionToOverview;

    /// <summary>
    /// The optional transition into the comments.
    /// </summary>
    [SerializeField]
    private ACEUINavigationTransition m_TransitionToComments;

	#region Private vars

	/// <summary>
	/// The latest answer.
	/// </summary>
	private bool m_LatestAnswer = false;

	/// <summary>
	/// The latest question.
	/// </summary>
	private Question m_LatestQuestion = null;

	/// <summary>
	/// The current question.
	/// </summary>
	private Question m_CurrentQuestion = null;

	/// <summary>
	/// Indicates whether this instance is preparing the next question.
	/// </summary>
	private bool m_IsPreparingNextQuestion = false;

	/// <summary>
	/// Indicates whether the screen shows that no question is there, until the next one comes.
	/// </summary>
	private bool m_IsWaitingForQuestion = false;

	#endregion
	#region OnClick events
	/// <summary>
	/// Evaluates whether you have answered 'this' as true.
	/// Called by the Inspector through UIButtonMessage.
	/// </summary>
	public void OnThisClicked()
	{
		DidAnswer(true, HandleSpecialQuestions(true));
	}

	/// <summary>
	/// Evaluates whether you have answered 'that' as true.
	/// Called by the Inspector through UIButtonMessage.
	/// </summary>
	public void OnThatClicked()
	{
		DidAnswer(false, HandleSpecialQuestions(false));
	}

	/// <summary>
	/// Called by the Inspector through UIButtonMessage.
	/// </summary>
	public void OnShareClicked()
	{
		m_ShareButton.gameObject.SetActive(false);
		ACETools.PrintScreen((Texture2D tex) =>
		{
			m_ShareButton.gameObject.SetActive(true);
			ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<InputDialog>()
				.Show(ACELocalizedString.GetString("facebook.share.title"), ACELocalizedString.GetString("facebook.share.post"), ACELocalizedString.GetString("facebook.share.defaulttext"),
				(dialog, buttonIndex) =>
				{
					m_NextQuestionAnimation.PlayAnimation();
					ACEGAWrapper.PostEvent(new DrariNia.Social.Share(DrariNia.Social.Network.Facebook, ACEMonoSingleton<WIQuestHandler>.Instance.ShareOnFacebookQuest.ChangedReward));
					ACEGAWrapper.PostEvent(new DrariNia.Social.Share(DrariNia.Social.Network.Facebook, buttonIndex == 1, ACEMonoSingleton<WIQuestHandler>.Instance.ShareOnFacebookQuest.ChangedReward));
					if (buttonIndex == 1)
						ACEMonoSingleton<WIQuestHandler>.Instance.ShareOnFacebookQuest.Activate(tex, (dialog as InputDialog).InputText);
				});
		});
	}

    /// <summary>
    /// Called by the Inspector through UIButtonMessage.
    /// </summary>
    public void OnShowAdClicked()
    {
		ACEMonoSingleton<WIQuestHandler>.Instance.GetQuest<WatchVideoQuest>().Click();
    }

    /// <summary>
    /// Called by the Inspector through UIButtonMessage.
    /// </summary>
    public void OnShowCommentsClicked()
    {
		if (m_LatestQuestion == null)
		{
			Debug.LogError("Tried to show comments, but m_CurrentQuestion is null!", this);
			return;
		}

		Debug.Log("Showing comments...", this);
		ACEBundle commentsBundle = new ACEBundle();
		commentsBundle.Add(typeof(Question).Name, m_LatestQuestion);
		m_TransitionToComments.PerformTransition(NavigationDirection.Backward, commentsBundle);
		TweenAlpha.Begin(m_CommentsButton.gameObject, ACEUINavigationController.TransitionDuration * 0.2f, 0.0f);
    }
	#endregion
	#region Questions API

	/// <summary>
	/// What to prepare when preparing the next question can start.
	/// </summary>
	private void OnWillShowNextQuestion()
    {
		m_IsWaitingForQuestion = false;

		// Submit answer and vote for previous question
		if (m_LatestQuestion != null)
		{
			QuestionAnswerAndVote.VoteType vote = m_UpvoteToggle.value ? QuestionAnswerAndVote.VoteType.UpVote : m_DownvoteToggle.value ? QuestionAnswerAndVote.VoteType.DownVote : QuestionAnswerAndVote.VoteType.None;
			ACEMonoSingleton<LocalDB>.Instance.SubmitAnswer(m_LatestQuestion, m_LatestAnswer, vote);
			m_LatestQuestion = null;
		}

		m_AdButtonGO.SetActive(WIAdHandler.IsAdAvailable(WIAdHandler.AdType.Video));
		m_UpvoteToggle.optionCanBeNone = true;
		m_DownvoteToggle.optionCanBeNone = true;
		m_UpvoteToggle.value = false;
		m_DownvoteToggle.value = false;
		m_UpvoteToggle.optionCanBeNone = false;
		m_DownvoteToggle.optionCanBeNone = false;
		m_GiftLabel.color = Color.black;
		m_CurseLabel.color = Color.black;
		m_Bubble1.color = Color.white;
		m_Bubble2.color = Color.white;
		var colorTween = TweenColor.Begin(m_BackgroundTexture.gameObject, m_BackgroundFadeDuration, ACESetting<GameSettings>.Instance.ThemeColor);
		EventDelegate.Add(colorTween.onFinished, () => m_BackgroundColorBinding.enabled = true, true);

		// A current question restored from storage is shown before the next one is taken
		if (m_CurrentQuestion == null)
			PrepareNextQuestion();

		// Use current question
		if (m_CurrentQuestion == null)
		{
			Debug.LogWarning("Waiting for question to download...");
			m_IsWaitingForQuestion = true;
			m_GiftLabel.text = ACELocalizationManager.GetString("error.whatifnoquestion");
			m_CurseLabel.text = ACELocalizationManager.GetString("error.butnoquestion");
		}
		else
		{
			m_GiftLabel.text = m_CurrentQuestion.Gift;
			m_CurseLabel.text = m_CurrentQuestion.Curse;
			ACEMonoSingleton<CommentWebView>.Instance.Load(m_CurrentQuestion);
		}
		m_GiftLabel.MarkAsChanged();
		m_CurseLabel.MarkAsChanged();
    }

    /// <summary>
    /// What to do when answering a question.
    /// </summary>
    private void DidAnswer(bool answer, bool didHandleSpecialQuestion)
	{
		if (m_CurrentQuestion == null)
		{
			// Prepare next question and abort
			PrepareNextQuestion();
			return;
		}

		int myAnswer = answer ? 0 : 1;
		int correctAnswer = m_CurrentQuestion.CorrectAnswer;

		bool isCorrectAnswer = (myAnswer == correctAnswer);
		string thisAnswerFeedback = (correctAnswer == 0) ? ACELocalizationManager.GetString("global.answerfeedbackcorrect") : ACELocalizationManager.GetString("global.answerfeedbackwrong");
		string thatAnswerFeedback = (correctAnswer == 1) ? ACELocalizationManager.GetString("global.answerfeedbackcorrect") : ACELocalizationManager.GetString("global.answerfeedbackwrong");
		
		int yesPercentageGroup = m_CurrentQuestion.YesPercentageGroup;
		int noPercentageGroup = m_CurrentQuestion.NoPercentageGroup;

		m_AnswerFeedbackLabel.text = isCorrectAnswer ? ACELocalizedString.GetString("global.correct") : ACELocalizedString.GetString("global.wrong");
		m_ThisAnswerLabel.text = "% " + thisAnswerFeedback;
		m_ThatAnswerLabel.text = "% " + thatAnswerFeedback;
		m_ThisPercentageLabel.text = yesPercentageGroup.ToString();
		m_ThatPercentageLabel.text = noPercentageGroup.ToString();
		m_GiftLabel.color = answer ? Color.white : Color.black;
		m_CurseLabel.color = answer ? Color.black : Color.white;
		m_Bubble1.color = answer ? Color.black : Color.white;
		m_Bubble2.color = answer ? Color.white : Color.black;

		Color bgColor = isCorrectAnswer ? m_CorrectColor : m_WrongColor;
		m_BackgroundColorBinding.enabled = false;
		TweenColor.Begin(m_BackgroundTexture.gameObject, m_BackgroundFadeDuration, bgColor);

		// Play sound
		if (isCorrectAnswer)
		{
			ACEAudio.PlayEffect(ACESetting<GameSettings>.Instance.CorrectAnswerSound);
		}
		else
		{
			ACEAudio.PlayEffect(ACESetting<GameSettings>.Instance.WrongAnswerSound);
		}

		if (!didHandleSpecialQuestion)
		{
			// Give currency reward
			if (answer)
				StoreHandler.GiveCurrency(m_CurrentQuestion.YesReward);
			else
				StoreHandler.GiveCurrency(m_CurrentQuestion.NoReward);
		}
		
		// Activate DailyQuestionQuest
		if(ACEMonoSingleton<WIQuestHandler>.Instance.DailyQuestionQuest != null)
		{
			ACEMonoSingleton<WIQuestHandler>.Instance.DailyQuestionQuest.Click();
		}
		else
		{
			Debug.LogError("DailyQuestionQuest has not been assigned in the editor!");
		}

		// Set question as answered
        ACEMonoSingleton<LocalDB>.Instance.DidAnswerQuestion(m_CurrentQuestion, answer);

		// Analytics: one session sample
		ACEGAWrapper.PostEvent(new DrariNia.Game.Answer(m_CurrentQuestion, ACESetting<GameSettings>.Instance.GameMode));
		// Analytics: high-resolution sample
		ACEGAWrapper.PostEvent(new DrariNia.Game.Answer(m_CurrentQuestion, ACESetting<GameSettings>.Instance.GameMode, answer));

		m_LatestAnswer = answer;
		m_LatestQuestion = m_CurrentQuestion;
		m_CurrentQuestion = null;
	}

	/// <summary>
	/// Prepares the first question.
	/// </summary>
	private void PrepareFirstQuestion()
	{
		ACEMonoSingleton<LocalDB>.Instance.PrepareQuestions((bool success) =>
		{
			if (success)
			{
				Debug.Log("Questions ready!");
				m_SplashscreenGO.SetActive(false);
				ACETools.RunAfterDelay(() =>
				{
					ACEApp.UICamera.enabled = true;
					m_IntroAnimation.PlayAnimation();
				}, m_FirstQuestionDelay);
			}
			else
			{
				Debug.LogWarning("Questions not ready at start! Trying again...");
				ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<ConfirmationDialog>().Show(ACELocalizedString.GetString("dialog.fixinternet.title"), ACELocalizedString.GetString("dialog.fixinternet.description"), ACELocalizedString.GetString("global.tryagain"), (dialog, buttonIndex) =>
				{
					PrepareFirstQuestion();
				});
			}
		});
	}

	/// <summary>
	/// Prepares the next question.
	/// </summary>
	private void PrepareNextQuestion()
    {
		if (m_IsPreparingNextQuestion)
			return;
		
		m_IsPreparingNextQuestion = true;
		ACEMonoSingleton<LocalDB>.Instance.GetNextQuestion((question) =>
		{
			m_CurrentQuestion = question;
			m_IsPreparingNextQuestion = false;
			
			if (question == null)
			{
				Debug.LogWarning("Next question not ready!");
			}
			else if (m_IsWaitingForQuestion)
			{
				// It came after the screen showed that none was there
				OnWillShowNextQuestion();
			}
		});
    }

	/// <summary>
	/// Handles any of the special questions that which the answer has not been submitted.
	/// </summary>
	/// <returns><c>true</c>, if we have nothing left to do after handling this special question, <c>false</c> otherwise.</returns>
	/// <param name="answer">Whether we have answered.</param>
	private bool HandleSpecialQuestions(bool answer)
	{
		if (m_CurrentQuestion == null || !(m_CurrentQuestion is SpecialQuestion))
			return false;

		SpecialQuestion specialQuestion = m_CurrentQuestion as SpecialQuestion;
		specialQuestion.HasAnsweredYes = answer ? true : specialQuestion.HasAnsweredYes;
		specialQuestion.HasAnsweredNo = !answer ? true : specialQuestion.HasAnsweredNo;
		
		ACEBundle bundle = new ACEBundle();
		switch (specialQuestion.Type)
		{
		// Call delegates in SpecialQuestionHandler that specificly handles the special question.
		case Question.QuestionType.RateApp:
			ACEMonoSingleton<SpecialQuestionHandler>.Instance.onRateApp(specialQuestion, answer);
			break;
        case Question.QuestionType.AdVideo:
            ACEMonoSingleton<SpecialQuestionHandler>.Instance.onAdVideo(specialQuestion, answer);
            break;
        case Question.QuestionType.AdInterstitial:
            ACEMonoSingleton<SpecialQuestionHandler>.Instance.onAdInterstitial(specialQuestion, answer);
            break;
        case Question.QuestionType.InviteFriends:
            ACEMonoSingleton<SpecialQuestionHandler>.Instance.onInviteFriends(specialQuestion, answer);
            break;
		case Question.QuestionType.GotoLink:
			ACEMonoSingleton<SpecialQuestionHandler>.Instance.onGotoLink(specialQuestion, answer);
            break;
		case Question.QuestionType.GotoShop:
			// Transition into shop with success eg. give coins
			if(answer)
			{
				bundle.Add("tabIndex", 0);
				m_TransitionToOverview.PerformTransition(NavigationDirection.Forward, bundle);
			}
			StoreHandler.GiveCurrency(answer ? specialQuestion.YesReward : specialQuestion.NoReward);
			break;
		case Question.QuestionType.WriteQuestion:
			if(answer)
			{
				bundle.Add("tabIndex", 1);
				m_TransitionToOverview.PerformTransition(NavigationDirection.Forward, bundle);
			}
            StoreHandler.GiveCurrency(answer ? specialQuestion.YesReward : specialQuestion.NoReward);
			break;
		case Question.QuestionType.BuyCoinPack:
            ACEMonoSingleton<SpecialQuestionHandler>.Instance.onBuyCoinPack(specialQuestion, answer);
            break;
        case Question.QuestionType.DiscountShop:
            break;
        }
		
		return true;
	}
	#endregion
	#region Storage
	/// <summary>
	/// Raises the save event.
	/// </summary>
	/// <param name="filename">Filename.</param>
	public void OnSave(string filename)
    {
		// An answered question is not restored
		if (m_CurrentQuestion == null)
		{
			ACEStorage.DeleteValue(this, "m_CurrentQuestion", this);
			return;
		}

		if (!(m_CurrentQuestion is SpecialQuestion))
		{
			ACEStorage.SetValue<Question>(m_CurrentQuestion, "m_CurrentQuestion", this);
		}
		else
		{
			ACEStorage.SetValue<SpecialQuestion>(m_CurrentQuestion as SpecialQuestion, "m_CurrentQuestion", this);
		}
	}

	/// <summary>
	/// Raises the load event.
	/// </summary>
	/// <param name="filename">Filename.</param>
	public void OnLoad(string filename)
    {
		ACEStorage.GetAndSetValue<Question>("m_CurrentQuestion", this, ref m_CurrentQuestion);
		
		if (m_CurrentQuestion != null)
		{
			Debug.Log("Using saved question! " + m_CurrentQuestion.Gift);
		}
	}
	#endregion

	protected override void OnAwake()
    {
        base.OnAwake();

        ACEStorage.RegisterSavingListener(OnSave);
		ACEStorage.RegisterLoadedListener(OnLoad);
        m_SplashscreenGO.SetActive(true);
	}

	#region MonoBehaviour
	/// <summary>
	/// Unity callback. Called on first frame.
	/// </summary>
	private void Start()
	{
		ACEApp.UICamera.enabled = false;
		PrepareFirstQuestion();
	}

    /// <summary>
    /// Unity callback.
    /// </summary>
    /// <param name="didPause">If set to <c>true</c> did pause.</param>
    private void OnApplicationPause(bool didPause)
	{
		// Minimize-notification.
		if (didPause)
		{
            if (m_CurrentQuestion != null)
            {
                Pushwoosh.Instance.ScheduleLocalNotification(ACELocalizationManager.GetString("notification.local.prefix", m_CurrentQuestion.Gift), DateTime.Now.AddDays(7));
            }
            else
            {
                Pushwoosh.Instance.ScheduleLocalNotification(ACELocalizationManager.GetString("notification.local.playsimpletruths"), DateTime.Now.AddDays(7));
            }
		}
		else
		{
			Pushwoosh.Instance.ClearLocalNotifications();
		}
    }
    #endregion
    /// <summary>
    /// Flag delegate that my be overriden.
    /// </summary>
    public void OnScreenWillAppear(ACETransitionParameter transitionParam)
	{
		TweenAlpha.Begin(m_CommentsButton.gameObject, ACEUINavigationController.TransitionDuration * 1.2f, 1.0f);
	}

	/// <summary>
	/// Flag delegate that may be overriden.
	/// </summary>
	public void OnScreenDidAppear(ACETransitionParameter transitionParam)
	{

	}

	/// <summary>
	/// Flag delegate that my be overriden.
	/// </summary>
	public void OnScreenWillDisappear(ACETransitionParameter transitionParam)
	{

	}

	/// <summary>
	/// Flag delegate that may be overriden.
	/// </summary>
	public void OnScreenDidDisappear(ACETransitionParameter transitionParam)
	{

	}
}

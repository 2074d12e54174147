using UnityEngine;
using System.Collections.Generic;
using ACE.Extensions.CSharp;
using Soomla.Store;

public class SpecialQuestionHandler : ACEMonoSingleton<SpecialQuestionHandler>
{
	[SerializeField]
	private int m_DefaultFrequency;

	[SerializeField]
	private int m_FirstQuestionDelay;

	[SerializeField]
	private List<Question.QuestionType> m_QuestionOrdering;

	[SerializeField]
	private List<SpecialQuestion.SpecialSettings> m_QuestionSettings;

	private	List<SpecialQuestion> m_SpecialQuestions = new List<SpecialQuestion>();

	private int m_QuestionCounter;

	private int rewardForBuyingCoinPack = -1;

	private void Start()
	{
		ACELocalizationManager.onLanguageChanged += ACELocalizationManager_onLanguageChanged;
		ACELocalizationManager_onLanguageChanged(ACEMonoSingleton<ACELocalizationManager>.Instance.CurrentLanguage);

		StoreEvents.OnMarketPurchase += onBuyCoinPackSucceed;
	}

	private void onBuyCoinPackSucceed(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> data)
	{
		if (rewardForBuyingCoinPack != -1)
		{
			// Give user reward for buying something
			StoreHandler.GiveCurrency(rewardForBuyingCoinPack);
			rewardForBuyingCoinPack = -1;
		}
	}

	private void ACELocalizationManager_onLanguageChanged(ACELocalizationManager.ACELanguage language)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}

		Server.getSpecialQuestions(language.LanguageCode, (success, specialQuestions) => {
			if (success)
			{
				specialQuestions.ForEach((question) => {

					SpecialQuestion found = null;
					if (m_SpecialQuestions.Contains(question, out found))
					{
						found.Reload(question);
					}
					else
					{
						found = question;
						m_SpecialQuestions.Add(found);
					}

					found.Settings = getQuestionSettingsFor(question.Type);
				});
			}
		});
	}

	public Question getQuestion(int questionCounter)
	{
		return getQuestion(questionCounter, 0);
	}

	private Question getQuestion(int qCounter, int recursiveCounter)
	{
		// If list has no content... no need to mess around here
		if (recursiveCounter == m_QuestionOrdering.Count)
		{
			return null;
		}

		// If it is not time for a special question and this is the first one... no need to mess around here
		if (!isTimeForSpecialQuestion(qCounter) && recursiveCounter == 0)
		{
			return null;
		}

		Question.QuestionType nextQuestionType = m_QuestionOrdering[m_QuestionCounter % m_QuestionOrdering.Count];
		SpecialQuestion special =	getNextQuestionByType(nextQuestionType);
		m_QuestionCounter++;

		if (special == null)
		{
			return getQuestion(qCounter, recursiveCounter + 1);
		}

		return special;
	}

	private bool isTimeForSpecialQuestion(int qCounter)
	{
		int frequency = m_QuestionCounter == 0 && m_FirstQuestionDelay > 0 ? m_FirstQuestionDelay : m_DefaultFrequency;

		int congruence = qCounter % frequency;
		return congruence == 0 && qCounter != 0;
	}

	/// <summary>
	/// Get next question by type. Return null if question not found or already completed
	/// </summary>
	/// <param name="type">Type.</param>
	private SpecialQuestion getNextQuestionByType(Question.QuestionType type)
	{
		return m_SpecialQuestions.Find(current => {
			bool sameType = current.Type == type;
			bool isSpecialQuestionCompleted = current.IsCompleted;
			return sameType && !isSpecialQuestionCompleted;
		});
	}

	private SpecialQuestion.SpecialSettings getQuestionSettingsFor(Question.QuestionType type)
	{
		return m_QuestionSettings.Find(current => current.Type == type);
	}

	// For storage
	protected override void OnAwake()
	{
		base.OnAwake();

		ACEStorage.RegisterSavingListener(OnSave, null);
		ACEStorage.RegisterLoadedListener(OnLoad, null);
	}

	public void OnSave(string filename)
	{
		ACEStorage.SetValue(m_QuestionCounter, "m_QuestionCounter", this);
		ACEStorage.SetValue(m_SpecialQuestions, "m_SpecialQuestions", this);
	}

	public void OnLoad(string filename)
	{
		ACEStorage.GetAndSetValue("m_QuestionCounter", this, ref m_QuestionCounter);
		ACEStorage.GetAndSetValue("m_SpecialQuestions", this, ref m_SpecialQuestions);
	}

	/// <summary>
	/// Gets called when question finishes
	/// </summary>
	/// <param name="question">User answer in question.</param>
	/// <param name="answer">If set to <c>true</c> question user answered yes.</param>
	public void onRateApp(SpecialQuestion question, bool answer)
	{
		if (!answer)
		{
			StoreHandler.GiveCurrency(question.NoReward);
		}
		else
		{
			Application.OpenURL("market://details?id=com.example.simpletruths");

			StoreHandler.GiveCurrency(question.YesReward);
		}
	}

	/// <summary>
	/// Gets called when question finishes
	/// </summary>
	/// <param name="question">User answer in question.</param>
	/// <param name="answer">If set to <c>true</c> question user answered yes.</param>
	public void onAdVideo(SpecialQuestion question, bool answer)
	{
		if (!answer)
		{
			StoreHandler.GiveCurrency(question.NoReward);
		}
		else
		{
			WIAdHandler.ShowAd(WIAdHandler.AdType.Video, (deserveReward) => {
				if (deserveReward)
				{
					StoreHandler.GiveCurrency(question.YesReward);
				}
			});
		}
	}

	/// <summary>
	/// Gets called when question finishes
	/// </summary>
	/// <param name="question">User answer in question.</param>
	/// <param name="answer">If set to <c>true</c> question user answered yes.</param>
	public void onAdInterstitial(SpecialQuestion question, bool answer)
	{
		if (!answer)
		{
			StoreHandler.GiveCurrency(question.NoReward);
		}
		else
		{
			WIAdHandler.ShowAd(WIAdHandler.AdType.Interstitial, (deserveReward) => {
				if (deserveReward)
				{
					StoreHandler.GiveCurrency(question.YesReward);
				}
			});
		}
	}

	/// <summary>
	/// Gets called when question finishes
	/// </summary>
	/// <param name="question">User answer in question.</param>
	/// <param name="answer">If set to <c>true</c> question user answered yes.</param>
	public void onInviteFriends(SpecialQuestion question, bool answer)
	{
		if (!answer)
		{
			StoreHandler.GiveCurrency(question.NoReward);
		}
		else
		{
			ACEMonoSingleton<FacebookHandler>.Instance.MakeAppRequest(ACELocalizationManager.GetString("facebook.apprequest.invite"), (inviteCount) => {
				
				// Check if we actually invited someone to reward user
				if (inviteCount > 0)
				{
					StoreHandler.GiveCurrency(question.YesReward);
				}

			});
		}
	}

	/// <summary>
	/// Gets called when question finishes
	/// </summary>
	/// <param name="question">User answer in question.</param>
	/// <param name="answer">If set to <c>true</c> question user answered yes.</param>
	public void onGotoLink(SpecialQuestion question, bool answer)
	{
		if (!answer)
		{
			StoreHandler.GiveCurrency(question.NoReward);
		}
		else
		{
			Application.OpenURL(question.Extra);
			StoreHandler.GiveCurrency(question.YesReward);
		}
	}

	/// <summary>
	/// Gets called when question finishes
	/// </summary>
	/// <param name="question">User answer in question.</param>
	/// <param name="answer">If set to <c>true</c> question user answered yes.</param>
	public void onBuyCoinPack(SpecialQuestion question, bool answer)
	{
		if (!answer)
		{
			StoreHandler.GiveCurrency(question.NoReward);
		}
		else
		{
			rewardForBuyingCoinPack = question.YesReward;
			ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<CoinsDialog>().Show(1, (dialog, buttonIndex) => {
				rewardForBuyingCoinPack = -1;
			});
		}
	}
}

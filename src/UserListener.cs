/*
 * Shows the current user's coins and answer statistics in NGUI labels, subscribing to both change
 * events in Start and then calling both handlers once so the labels show the values present at
 * that moment.
 */
using UnityEngine;

public class UserListener : ACEMonoBehaviour
{
	[SerializeField, ACEIgnore]
	private UILabel m_CoinsLabel;
	
	[SerializeField, ACEIgnore]
	private UILabel m_NormalityPercentageLabel;
	
	[SerializeField, ACEIgnore]
	private UILabel m_YesCountLabel;
	
	[SerializeField, ACEIgnore]
	private UILabel m_YesPercentageLabel;

	[SerializeField, ACEIgnore]
	private UILabel m_NoCountLabel;
	
	[SerializeField, ACEIgnore]
	private UILabel m_NoPercentageLabel;

	private void Start()
	{
		UserHandler.CurrentUser.onUserChanged += OnUserChanged;
		UserHandler.CurrentUser.Stats.onStatsChanged += OnStatsChanged;
		
		OnUserChanged(UserHandler.CurrentUser);
		OnStatsChanged(UserHandler.CurrentUser.Stats);
	}

	private void OnDestroy()
	{
		UserHandler.CurrentUser.onUserChanged -= OnUserChanged;
		UserHandler.CurrentUser.Stats.onStatsChanged -= OnStatsChanged;
	}

	private void OnUserChanged(User user)
	{
		// Each label is optional; an unassigned one is skipped.
		if(m_CoinsLabel)
			m_CoinsLabel.text = string.Format("{0}", user.Coins.ToString(), "¶");
	}
	
	private void OnStatsChanged(User.Statistics stats)
	{
		if(m_YesCountLabel)
			m_YesCountLabel.text = string.Format("({0})", stats.CorrectCount.ToString());
		
		if(m_YesPercentageLabel)
			m_YesPercentageLabel.text = stats.YesPercentage.ToString() + "%";
		
		if(m_NoCountLabel)
			m_NoCountLabel.text = string.Format("({0})", stats.WrongCount.ToString());
		
		if(m_NoPercentageLabel)
			m_NoPercentageLabel.text = stats.NoPercentage.ToString() + "%";

		if(m_NormalityPercentageLabel)
			m_NormalityPercentageLabel.text = stats.NormalityPercentage.ToString() + "%";
	}
}

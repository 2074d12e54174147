/*
 * Fills the labels from localized strings and the reward, remembers the reward, then shows the
 * dialog; particles start once it has appeared, stop emitting when dismissal begins, and are
 * cleared after dismissal, when the reward is also granted.
 */
using UnityEngine;

public class AchievementDialog : ACEUIDialog
{
	[SerializeField]
	private PropertyBinding m_Binding;
	
	[SerializeField]
	private UILabel m_TitleLabel;
	
	[SerializeField]
	private UILabel m_CaptionLabel;
	
	[SerializeField]
	private UILabel m_DescriptionLabel;
	
	[SerializeField]
	private UILabel m_RewardLabel;

	[SerializeField]
	private ParticleEmitter[] m_ParticleEmitters;
	
	private int m_Reward;

	public void Show(int level, int threshold, int nextThreshold, int reward, int nextReward, OnDialogDismissed onDismissed = null)
	{
		m_TitleLabel.text = ACELocalizedString.GetString("dialog.achievement.title", level);
		m_CaptionLabel.text = ACELocalizedString.GetString("dialog.achievement.caption", threshold);
		m_DescriptionLabel.text = ACELocalizedString.GetString("dialog.achievement.description");
		m_RewardLabel.text = "+" + reward + "¶";
		m_Reward = reward;
		
		if(m_Binding != null)
			m_Binding.source.target = ACESetting<GameSettings>.Instance;
		
		base.Show(onDismissed);
	}
	
	public override void OnDidAppear ()
	{
		base.OnDidAppear();
		
		foreach(var emitter in m_ParticleEmitters)
			emitter.emit = true;
	}
	
	public override void OnWillDismiss ()
	{
		base.OnWillDismiss();
		
		foreach(var emitter in m_ParticleEmitters)
			emitter.emit = false;
	}
	
	public override void OnDidDismiss ()
	{
		base.OnDidDismiss();
		
		// The remembered reward is granted here, after the dialog has gone, and on every
		// dismissal.
		StoreHandler.GiveCurrency(m_Reward);
		
		foreach(var emitter in m_ParticleEmitters)
			emitter.ClearParticles();
	}
}

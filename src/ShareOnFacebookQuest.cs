/*
 * Shares a screenshot and message on Facebook and pays when the share succeeds. Activate stores
 * both values and then clicks, so OnClick always reads the latest pair. The pay drops from
 * m_RewardAmount to m_LessRewardAmount once the repeat count reaches a threshold. ChangedReward
 * mirrors that figure and raises OnRewardChange whenever it is recalculated: on availability
 * checks, on regaining focus and on settings changes. The base reward comes from misc settings and
 * is saved with the quest.
 */
using System;
using UnityEngine;

public class ShareOnFacebookQuest : Quest
{
    #region Declarations

    public event Action<int> OnRewardChange = (a) => { };

    [SerializeField]
    private int m_RepeatCountTilLessReward;

    [SerializeField]
    private int m_LessRewardAmount;

    private string m_Message;

    private Texture2D m_Screenshot;

    private int m_ChangedReward;

    /// <summary>
    /// The setter raises OnRewardChange every time, even when the value is unchanged.
    /// </summary>
    public int ChangedReward
    {
        get
        {
            return m_ChangedReward;
        }
        set
        {
            m_ChangedReward = value;
            OnRewardChange.Invoke(m_ChangedReward);
        }
    }

    #endregion

    #region Events

    private void Awake()
    {
        // The handler is removed in OnDestroy, so the LocalDB singleton does not keep calling a
        // destroyed quest.
        ACEMonoSingleton<LocalDB>.Instance.OnMiscSettingsChange += new Action<MiscSettings>(Instance_OnMiscSettingsChange);
    }

    private void OnDestroy()
    {
        ACEMonoSingleton<LocalDB>.Instance.OnMiscSettingsChange -= Instance_OnMiscSettingsChange;
    }

    private void Instance_OnMiscSettingsChange(MiscSettings obj)
    {
        // The settings value replaces the serialized base reward, and OnSave persists it across
        // restarts.
        m_RewardAmount = obj.RewardFacebookShare;
        calculateChangedReward();
    }

    #endregion

    #region Public

    public void Activate(Texture2D screenshot, string message)
    {
        m_Message = message;
        m_Screenshot = screenshot;
        Click();
    }

    #endregion

    #region Protected

    protected override void OnBeforeClick()
    {

    }

    protected override void OnClick()
    {
        ACEMonoSingleton<FacebookHandler>.Instance.ShareScreenshot(
            m_Screenshot,
            m_Message,
            (shareSuccess) =>
            {
                if (shareSuccess)
                {
                    // The count is read before CompleteQuest increments it. With a threshold of 3,
                    // the first three completions pay the full reward and later ones pay the
                    // smaller amount.
                    CompleteQuest(m_CurrentRepeatCount < m_RepeatCountTilLessReward ? m_RewardAmount : m_LessRewardAmount);
                }
            });
    }

    protected override bool OnVerifyAvailability()
    {
        calculateChangedReward();
        return true;
    }
    #endregion

    #region Private
    private void calculateChangedReward()
    {
        // This uses the same rule as the payout, so the displayed reward matches the next share's
        // pay.
        ChangedReward = m_CurrentRepeatCount < m_RepeatCountTilLessReward ? m_RewardAmount : m_LessRewardAmount;
    }

    private void OnApplicationFocus(bool didFocus)
    {
        if (didFocus)
        {
            calculateChangedReward();
        }
    }
    #endregion

    #region Serialization
    public override void OnSave(string filename)
    {
        base.OnSave(filename);
        // The reward is stored under an extra key after the base values.
        ACEStorage.SetValue<int>(m_RewardAmount, "m_RewardAmount", this);
    }

    public override void OnLoad(string filename)
    {
        base.OnLoad(filename);
        ACEStorage.GetAndSetValue<int>("m_RewardAmount", this, ref m_RewardAmount);
    }
    #endregion
}

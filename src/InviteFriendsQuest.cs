/*
 * Invites friends through a Facebook app request. The callback's invite count decides completion:
 * the quest pays per invite up to a cap, but only once the count reaches the minimum. An invite
 * analytics event is posted for every request, whether or not the quest completed.
 */
using UnityEngine;

public class InviteFriendsQuest : Quest
{
    #region Declarations

    [SerializeField]
    private int m_MinInviteForQuestComplete;

    [SerializeField]
    private int m_MaxReward;

    private ACELocalizedString appRequestLocalizedString = new ACELocalizedString("facebook.apprequest.invite");
    #endregion

    #region Public
    protected override void OnBeforeClick()
    {

    }

    protected override void OnClick()
    {
        ACEMonoSingleton<FacebookHandler>.Instance.MakeAppRequest(appRequestLocalizedString.Text, (inviteCount) =>
        {
            if (inviteCount >= m_MinInviteForQuestComplete)
            {
                // For example, with 10 per invite and a cap of 50, three invites pay 30 and eight
                // pay 50.
                CompleteQuest(Mathf.Min(inviteCount * RewardAmount, m_MaxReward));
            }
            ACEGAWrapper.PostEvent(new DrariNia.Social.Invite(DrariNia.Social.Network.Facebook, inviteCount));
        });
    }

    protected override void OnPostCompleteEvent()
    {

    }

    protected override bool OnVerifyAvailability()
    {
        return true;
    }

    public override string Description
    {
        get
        {
            // The localized description is filled with the per-invite reward and the cap, in that
            // order.
            return ACELocalizationManager.GetString(m_DescriptionKey, m_RewardAmount, m_MaxReward);
        }
    }
    #endregion
}

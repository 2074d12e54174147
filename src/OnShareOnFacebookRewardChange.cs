/*
 * Shows the share-on-Facebook quest's reward in a label between a prefix and a suffix, rewritten
 * on each reward change; attached in Awake and detached in OnDestroy, so the label keeps its own
 * text until the first change.
 */
using UnityEngine;

public class OnShareOnFacebookRewardChange : MonoBehaviour
{
    [SerializeField]
    private UILabel label;
    [SerializeField]
    private string stringBeforeValue = string.Empty;
    [SerializeField]
    private string stringAfterValue = "¶";

    void Awake()
    {
        ACEMonoSingleton<WIQuestHandler>.Instance.ShareOnFacebookQuest.OnRewardChange += OnRewardChange;
    }

    void OnDestroy()
    {
        ACEMonoSingleton<WIQuestHandler>.Instance.ShareOnFacebookQuest.OnRewardChange -= OnRewardChange;
    }

    void OnRewardChange(int reward)
    {
        label.text = stringBeforeValue + reward + stringAfterValue;
    }
}

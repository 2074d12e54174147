/*
 * Shows a prefix plus the Facebook share reward from the misc settings in a label, rewritten each
 * time LocalDB raises its settings change; subscribed in Start, removed in OnDestroy.
 */
using UnityEngine;

public class OnMiscSettingsChange : MonoBehaviour
{
    [SerializeField]
    private UILabel label;
    [SerializeField]
    private string stringBeforeValue;

	void Start () 
    {
        ACEMonoSingleton<LocalDB>.Instance.OnMiscSettingsChange += Instance_OnMiscSettingsChange;
    }

    void OnDestroy()
    {
        ACEMonoSingleton<LocalDB>.Instance.OnMiscSettingsChange -= Instance_OnMiscSettingsChange;
    }

    void Instance_OnMiscSettingsChange(MiscSettings settings)
    {
        label.text = stringBeforeValue + settings.RewardFacebookShare;
    }
}

/*
 * When NGUI clicks this object, sends an analytics button event named by m_ButtonName, or logs an
 * error if no name is set.
 */
using UnityEngine;
using UI.Screen;
using UI.Settings;

[ExecuteInEditMode]
public class ACEGAButtonEvent : ACEMonoBehaviour
{

    [SerializeField]
    string m_ButtonName;

    void OnClick()
    {
        if (!string.IsNullOrEmpty(m_ButtonName))
            ACEGAWrapper.PostEvent(new DrariNia.General.Button(m_ButtonName));
        else
            Debug.LogError("Button '" + this.CachedGameObject.name + "' does not have a name for the event!");
    }
}

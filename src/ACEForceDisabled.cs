using UnityEngine;

/// <summary>
/// Deactivates the game object whenever it gets enabled
/// </summary>
[ExecuteInEditMode]
public class ACEForceDisabled : ACEMonoBehaviour
{
    private void OnEnable()
    {
        CachedGameObject.SetActive(false);
    }
}

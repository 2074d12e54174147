using UnityEngine;

/// <summary>
/// Disables the object that the script is attached to in Start()
/// Useful when you want to disable-Enable an object at runtime
/// And only want it to be enabled in the scene hierarchy once Start has been called
/// 
/// Script execution order should be used to force a script before execution
/// </summary>
public class ACEDisableOnStart : ACEMonoBehaviour
{
    private void Start()
    {
        CachedGameObject.SetActive(false);
    }
}

/*
 * Logs a deprecation error on awake and has no other behaviour.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/ACEDrag Object")]
public class ACEDragObject : ACEMonoBehaviour
{
    protected override void OnAwake()
    {
        Debug.LogError("DEPRECATED!");
    }
}

/*
 * Starts coroutines on one shared singleton object, so callers whose own object is inactive can
 * still run them. Start returns false without starting anything when that shared object is not
 * active in the hierarchy.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Singleton class to perform coroutines when normal one cannot be stared cause gameobject is inactive.
/// Also usefull if need to perform some long action and don't want to wait it's ending (e.g. on Application.Quit();)
/// Usage:
/// StartCoroutine(SomeFunc()) -> ACECoroutineHandler.Start(SomeFunc()) if will break if this gameobject is inactive!
/// </summary>

public class ACECoroutineHandler : ACEMonoSingleton<ACECoroutineHandler> 
{
    public static bool Start(IEnumerator routine)
    {
		// Unity cannot start a coroutine on an inactive object, so the call reports failure
		// instead.
		if(!Instance.gameObject.activeInHierarchy)
        {			
            return false;
        }

        Instance.StartCoroutine(routine);

		return true;
    }

    protected override void OnAwake()
    {
    }

    protected override string GetObjectName()
    {
        return "_CoroutineHandler";
    }
}

/*
 * On start, loads the scene at build index 1 asynchronously as a coroutine and logs once loading
 * finishes.
 */
using UnityEngine;
using System.Collections;

public class LoadMainScene : MonoBehaviour
{
	private IEnumerator Start ()
	{
		AsyncOperation async = Application.LoadLevelAsync (1);
		yield return async;
		Debug.Log("Loading Main-scene completed.");
	}
}

/*
 * Sets its game object active or inactive per isActive, but only when running on forPlatform.
 */
using UnityEngine;

public class StateByPlatform : MonoBehaviour
{
	public RuntimePlatform forPlatform = RuntimePlatform.Android;
	public bool isActive = true;
	
	private void OnEnable()
	{
		SetState();
	}
	
	private void Awake()
	{
		SetState();
	}
	
	private void SetState()
	{
		if(Application.platform == forPlatform)
			gameObject.SetActive(isActive);
	}
}

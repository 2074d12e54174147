/*
 * Frees the UITexture's main texture while the application is paused and reloads it from
 * m_TexturePath on resume, both through ACETools.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ACEAutoUnloadUITexture : ACEMonoBehaviour {
	#region Serialized Fields

	[SerializeField]
	private UITexture m_Texture;
	[SerializeField, HideInInspector]
	private string m_TexturePath = string.Empty;
	#endregion
	#region Unity Lifecycle

	private void OnApplicationPause (bool isPaused) {
		if(isPaused) {
			ACETools.UnloadAsset(m_Texture.mainTexture);
		} else {
			m_Texture.mainTexture = ACETools.LoadAsset<Texture>(m_TexturePath);
		}
	}
	#endregion
}

/*
 * Frees memory by unloading unused assets and running a garbage collection. This happens on a
 * repeating coroutine, once shortly after Start, on application pause and on memory warnings. On
 * pause it also unloads the main textures of the listed atlases. On resume it reloads them from
 * their stored paths and refreshes every UIPanel under ACEApp so the panels use the reassigned
 * textures.
 */
using System;
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class ACEMemoryManager : ACEMonoSingleton<ACEMemoryManager>
{
	#region Internal classes
	[Serializable]
	public class AtlasPair
	{
		public UIAtlas Atlas;
		[HideInInspector]
		public string TexturePath;
	}
	#endregion

	#region Serialized vars
	[SerializeField]
	private bool m_AutoReleaseMemory = true;

	[SerializeField]
	private float m_SecondsBetweenRelease = 16f;

	[SerializeField]
	private AtlasPair[] m_Atlases = new AtlasPair[0];
	#endregion

	#region Public methods
	public void ReleaseMemory()
	{
		DateTime now = DateTime.Now;

		Resources.UnloadUnusedAssets();
		Debug.Log("Unloaded assets: " + (DateTime.Now - now).TotalMilliseconds + "ms", this);

		DateTime collectStart = DateTime.Now;
		// Only generation 0 is collected here, not the whole heap.
		GC.Collect(0);
		Debug.Log("GC collect: " + (DateTime.Now - collectStart).TotalMilliseconds + "ms", this);

		Debug.Log("Released & freed memory. Total time: " + (DateTime.Now - now).TotalMilliseconds + "ms", this.CachedGameObject);
	}

	public void UnloadAtlases()
	{
		foreach (AtlasPair atlas in m_Atlases)
		{
			if (atlas.Atlas == null)
			{
				continue;
			}
			ACETools.UnloadAsset(atlas.Atlas.spriteMaterial.mainTexture);
		}
	}

	public void LoadAtlases()
	{
		foreach (AtlasPair atlas in m_Atlases)
		{
			if (atlas.Atlas == null)
			{
				continue;
			}
			Texture texture = ACETools.LoadAsset<Texture>(atlas.TexturePath);
			// A texture that fails to load is logged and skipped, so that atlas's material keeps
			// its previous texture.
			if (texture == null)
			{
				Debug.LogError(atlas.Atlas.name + ": Atlas could not be loaded at path: " + atlas.TexturePath, ACEMemoryManager.Instance);
				continue;
			}
			atlas.Atlas.spriteMaterial.mainTexture = texture;
		}

		UIPanel[] panels = ACEApp.Instance.GetComponentsInChildren<UIPanel>();
		foreach (UIPanel panel in panels)
		{
			panel.Refresh();
		}
	}
	#endregion

	#region Internal methods
	private IEnumerator AutoReleaseMemory()
	{
		while (true)
		{
			// The interval is read on each pass, so a change to m_SecondsBetweenRelease applies
			// from the next wait. The loop ends only when Unity stops the coroutine, for example
			// when this object is destroyed.
			yield return new WaitForSeconds(m_SecondsBetweenRelease);
			this.ReleaseMemory();
		}
	}
	#endregion

	protected override void OnAwake()
	{
		base.OnAwake();
		if (this.m_AutoReleaseMemory)
		{
			this.StartCoroutine(this.AutoReleaseMemory());
		}
	}

	void Start()
	{
		ACETools.RunAfterDelay(() => this.ReleaseMemory(), 0.2f);
	}

	void OnApplicationPause(bool isPaused)
	{
		// A disabled component ignores both pause and resume, so atlases unloaded on a pause stay
		// unloaded if the component was disabled before resume.
		if (!this.enabled)
		{
			return;
		}

		if (isPaused)
		{
			this.UnloadAtlases();
			ReleaseMemory();
		}
		else
		{
			this.LoadAtlases();
		}
	}

	void OnReceivedMemoryWarning(string message)
	{
		if (!this.enabled)
		{
			return;
		}
		Debug.LogWarning("Received memory warning! Releasing memory...\n" + message, this.gameObject);
		this.ReleaseMemory();
	}
}

using UnityEngine;

/// <summary>
/// Plays sound effects one-shot through one shared audio source.
/// </summary>
public static class ACEAudio
{
	private static AudioSource m_EffectSource;

	public static void PlayEffect(AudioClip clip)
	{
		if (clip == null)
			return;

		if (m_EffectSource == null)
			m_EffectSource = new GameObject("_ACEAudio").AddComponent<AudioSource>();

		m_EffectSource.PlayOneShot(clip);
	}
}

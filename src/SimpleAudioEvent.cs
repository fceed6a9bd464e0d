/*
 * Plays one randomly chosen clip on the given source, with volume and pitch each drawn from their
 * configured ranges.
 */
using UnityEngine;
using GartaLio;

[CreateAssetMenu(menuName = "Audio Events/Simple")]
public class SimpleAudioEvent : AudioEvent 
{
	public AudioClip[] clips;
	public RangedFloat volume;
	[MinMaxRange(0f, 2f)]
	public RangedFloat pitch;

	public override void Play(AudioSource source)
	{
		// With no clips, the source is left untouched and silent.
		if (clips.Length == 0)
			return;
		source.clip = clips[Random.Range(0, clips.Length)];
		source.volume = Random.Range(volume.minValue, volume.maxValue);
		source.pitch = Random.Range(pitch.minValue, pitch.maxValue);
		source.Play();
	}
}

/*
 * Lets scene objects start either of two music clips with a crossfade of _fadeTime, or loop one of
 * the _fx audio events, through AudioManager.
 */
using UnityEngine;
using GartaLio.Audio;

public class CAudioManagerTest : MonoBehaviour 
{
	[SerializeField] private AudioClip _music1;
	[SerializeField] private AudioClip _music2;
	[SerializeField] private AudioEvent[] _fx;
	[SerializeField] private float _fadeTime = 2f;

	public void PlayMusic1()
	{
		AudioManager.PlayMusic( _music1, _fadeTime );
	}

	public void PlayMusic2()
	{
		AudioManager.PlayMusic( _music2, _fadeTime );
	}

	public void PlayFX( int aFX )
	{
		// Indices outside the _fx array are ignored.
		if( aFX >= 0 && _fx.Length > aFX )
			AudioManager.PlayFX( _fx[ aFX ], true );
	}

}

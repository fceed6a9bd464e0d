/*
 * Abstract ScriptableObject whose subclasses play onto a given AudioSource; priority defaults to
 * 128.
 */
using UnityEngine;

public abstract class AudioEvent : ScriptableObject
{
    public abstract void Play(AudioSource source);
    
    [Range(0, 255)]
    public int priority = DEFAULT_PRIORITY;
    
    private const int DEFAULT_PRIORITY = 128;
}

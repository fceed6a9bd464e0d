/*
 * Plays one child audio event chosen at random, each entry weighted by its share of the summed
 * weights.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Audio Events/Composite")]
public class CompositeAudioEvent : AudioEvent 
{
	[System.Serializable]
    public struct CompositeEntry
    {
        public AudioEvent Event;
        public float Weight;
    }

    public CompositeEntry[] Entries;

    public override void Play(AudioSource source)
    {
        float total = 0;

        //Calculate total
        for( int i = 0; i < Entries.Length; i++ )
            total += Entries[i].Weight;
        //Get random float and Play  event
        float r = Random.Range( 0f, total );

        // With weights 1 and 3 the total is 4. If r is 2.5, the first check fails and leaves 1.5,
        // which selects the second entry. An empty Entries array plays nothing.
        for (int i = 0; i < Entries.Length; i++)
		{
            if( r <= Entries[i].Weight )
            {
                Entries[i].Event.Play(source);
                break;
            }
            else
            {
                r -= Entries[i].Weight;
            }
		}
    }
}

/*
 * On enable, stops and clears every ParticleSystem on this object and its children, then plays
 * them all again one frame later from a coroutine.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
    ParticleSystem[] systems;

    void OnEnable()
    {
        systems = GetComponentsInChildren<ParticleSystem>();
        foreach(var sys in systems)
        {
            sys.Stop(true);
            sys.Clear(true);
        }
        
        StartCoroutine("WaitFrame");
    }
    
    IEnumerator WaitFrame()
    {
        yield return null;
        foreach(var sys in systems)
        {
            sys.Play(true);
        }
    }
}

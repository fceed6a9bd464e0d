/*
 * Keeps one instance alive across scene loads: an Awake that finds another instance destroys its
 * own object, and Start waits one frame before playing m_Music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GartaLio.Audio;
using UnityEngine.SceneManagement;

public class CGlobal : MonoBehaviour
{
    public static CGlobal Inst;

    [SerializeField]
    private AudioClip m_Music;

    // Use this for initialization
    void Awake()
    {
        if (Inst != null && Inst != this)
        {
            Destroy(gameObject);
            return;
        }
        Inst = this;
        DontDestroyOnLoad(gameObject);

    }

    IEnumerator Start()
    {
        yield return null;
        AudioManager.PlayMusic(m_Music);
    }
}

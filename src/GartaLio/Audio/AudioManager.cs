/*
 * Pools AudioSource objects for sound effects, plays looping music on two sources that crossfade,
 * and maps linear volumes onto exposed AudioMixer parameters. A single instance is reached through
 * the static Inst property, which finds or creates one on first use, and the static Play and
 * volume methods go through it. Free FX sources sit under an Available child object. Claiming one
 * moves it under the manager and into the playing list, and Update returns finished sources to the
 * free list each frame. When no source is free, the pool either grows up to maxTotalSources or
 * hands back a busy source chosen by priority.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace GartaLio.Audio
{
    [AddComponentMenu( "Audio/Audio Manager" )]
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// This is Unity's default AudioSource priority. Pooled sources are reset to it when they
        /// are created and each time they are claimed.
        /// </summary>
        private const int DEFAULT_PRIORITY = 128;
        /// <summary>
        /// Decibel value written to the mixer for a volume of zero, since log10(0) has no finite
        /// value.
        /// </summary>
        private const float MUTE_VOL = -80;

        [HeaderAttribute("Audio Mixer") ]
        [SerializeField] private AudioMixer _audioMixer = null;
        [TooltipAttribute("Audio Mixer Group applied to music")]
        [SerializeField] private AudioMixerGroup _musicGroup = null;
        [TooltipAttribute( "Audio Mixer Group applied to SFX" )]
        [SerializeField] private AudioMixerGroup _fxGroup = null;
        /// <summary>
        /// Must match a parameter exposed on _audioMixer, because SetFXVol writes through this
        /// name.
        /// </summary>
        [TooltipAttribute("Name of exposed variable that handles SFX volume")]
        [SerializeField] private string _fxVolumeName = "fxVol";
        [TooltipAttribute("Name of exposed variable that handles music volume")]
        [SerializeField] private string _musicVolumeName = "musicVol";

        /// <summary>
        /// fxSourceCount and customSourceCount are each checked against this cap separately.
        /// </summary>
        [HeaderAttribute( "Sources" )]
        [TooltipAttribute( "It won't create more sources than this")]
        public int maxTotalSources = 10;
        [TooltipAttribute("Everytime sources are preloaded, it preloads this amount (Can't be greater than max total sources)")]
        public int preloadAmount = 10;
        /// <summary>
        /// Only consulted when the free list is empty. Growth still stops at maxTotalSources, and
        /// after that the priority fallback is used.
        /// </summary>
        [TooltipAttribute("If true, will preload new sources when there are none available. Otherwise it will stop the source with the lowest priority and use that one")]
        public bool preloadWhenFinished;

        /// <summary>
        /// Parallel arrays: index i pairs a mixer volume parameter name with a mixer group.
        /// SetCustomList only accepts them together with equal lengths.
        /// </summary>
        [HideInInspector]
        [SerializeField] private string[] _customVolumeNames;
        [HideInInspector]
        [SerializeField] private AudioMixerGroup[] _customGroups;
        /// <summary>
        /// Free and claimed FX sources. GetFXSource moves a source from the first list to the
        /// second, and SetAvailable moves it back.
        /// </summary>
        private List<AudioSource> _fxAvailable;
        private List<AudioSource> _fxPlaying;
        private List<AudioSource> _customAvailable;
        private List<AudioSource> _customPlaying;
        /// <summary>
        /// _musicSource is the audible track. _musicSource2 receives the incoming clip during a
        /// crossfade, and the two references swap when the fade ends.
        /// </summary>
        private AudioSource _musicSource;
        private AudioSource _musicSource2;
        /// <summary>
        /// _timer counts seconds since the crossfade began and is compared against _fadeTime.
        /// _fadingMusic gates the fade step in Update.
        /// </summary>
        private float _fadeTime;
        private float _timer;
        private bool _fadingMusic;
        /// <summary>
        /// Parent object for idle pooled sources, created in Init as a child of the manager.
        /// </summary>
        private Transform _availableRoot;

        private static AudioManager _inst;

        public AudioMixer audioMixer
        {
            get { return _audioMixer; }
            set { _audioMixer = value; }
        }

        public AudioMixerGroup musicGroup
        {
            get { return _musicGroup; }
            // Pushes the new group onto both music sources, but only once Init has created them.
            set 
            {
                _musicGroup = value;
                if( _musicSource != null )
                    _musicSource.outputAudioMixerGroup = _musicGroup;
                if( _musicSource2 != null )
                    _musicSource2.outputAudioMixerGroup = _musicGroup;
            }
        }

        public AudioMixerGroup fxGroup
        {
            get { return _fxGroup; }
            // Retargets every pooled FX source, free or playing. Sources in the custom lists are
            // not touched.
            set
            {
                _fxGroup = value;
                if( _fxAvailable != null )
                {
                    for( int i = 0; i < _fxAvailable.Count; i++ )
                    {
                        _fxAvailable[i].outputAudioMixerGroup = _fxGroup;
                    }
                }
                if( _fxPlaying != null )
                {
                    for( int i = 0; i < _fxPlaying.Count; i++ )
                    {
                        _fxPlaying[i].outputAudioMixerGroup = _fxGroup;
                    }
                }
            }
        }

        /// <summary>
        /// Number of FX sources created so far. PreloadFX compares it with maxTotalSources and also
        /// uses it to number the source names.
        /// </summary>
        public int fxSourceCount { get; private set; }

        public int customSourceCount { get; private set; }

        public static AudioManager Inst
        {
            // Lazily resolved: first any AudioManager already in the scene, otherwise a new
            // GameObject with the component added, whose Awake then runs Init.
            get
            {
                if( _inst == null )
                    _inst = FindObjectOfType<AudioManager>();
                if( _inst == null )
                    _inst = new GameObject( "AudioManager", typeof( AudioManager ) ).GetComponent<AudioManager>();
                return _inst;
            }
            private set { _inst = value; }
        }

        private void Awake()
        {
            // Reading Inst here can return a manager that already exists. In that case this
            // duplicate GameObject is destroyed before it builds any sources.
            if( Inst != null && Inst != this )
            {
                Destroy( gameObject );
                return;
            }

            Inst = this;
            Init();
        }

        private void Init()
        {
            // Order matters: the Available root and the lists must exist before PreloadFX, which
            // adds sources to _fxAvailable and parents them to that root.
            _availableRoot = new GameObject( "Available" ).transform;
            _availableRoot.parent = transform;

            _fxAvailable = new List<AudioSource>();
            _fxPlaying = new List<AudioSource>();
            _customAvailable = new List<AudioSource>();
            _customPlaying = new List<AudioSource>();
            
            fxSourceCount = 0;
            
            PreloadFX( preloadAmount );

            // Music sources loop and stay parented to the manager itself, outside the FX pool.
            _musicSource = CreateSource( "Music", _musicGroup );
            _musicSource.loop = true;
            _musicSource.transform.SetParent( transform );
            _musicSource2 = CreateSource( "Music2", _musicGroup );
            _musicSource2.loop = true;
            _musicSource2.transform.SetParent( transform );
        }

        private void Update()
        {
            //Keep track of playing sources
            for( int i = _fxPlaying.Count - 1; i >= 0; i-- )
            {
                // The loop runs backwards because SetAvailable removes index i. Going forwards
                // would skip the entry that shifts into i.
                AudioSource source = _fxPlaying[ i ];
                // && binds tighter than ||. A source is freed when a non-looping clip reached its
                // end, or when it is not playing for any reason, so a source claimed but never
                // started is freed on the next frame.
                if( !source.loop && source.time >= source.clip.length || !source.isPlaying )
                {
                    SetAvailable( i );
                }
            }

            for( int i = _customPlaying.Count - 1; i >= 0; i-- )
            {
                AudioSource source = _customPlaying[ i ];
                if( !source.loop && source.time >= source.clip.length || !source.isPlaying )
                {
                    SetAvailableCustom( i );
                }
            }

            //Keep track of fading music
            if( _fadingMusic )
            {
                // Linear crossfade: with _fadeTime 2 and _timer 0.5, the old track plays at 0.75
                // and the new one at 0.25.
                if( _timer < _fadeTime )
                {
                    _musicSource.volume = 1f - (_timer / _fadeTime);
                    _musicSource2.volume = _timer / _fadeTime;
                }
                else
                {
                    // The new track goes to full volume, the old one stops, and the references
                    // swap so _musicSource again names the audible track. A _fadeTime of 0 comes
                    // straight here on the first frame.
                    _musicSource2.volume = 1f;
                    _musicSource.Stop();
                    AudioSource temp = _musicSource;
                    _musicSource = _musicSource2;
                    _musicSource2 = temp;
                    _fadingMusic = false;
                }
                // Advanced after the check, so the first fade frame uses _timer 0 and the incoming
                // track starts silent.
                _timer += Time.deltaTime;
            }
        }

        private AudioSource CreateSource( string aName, AudioMixerGroup aGroup )
        {
            // Each source gets its own GameObject at the scene root, and callers reparent it.
            // playOnAwake is cleared so pooled sources stay silent until Play is called.
            AudioSource source = new GameObject( aName, typeof( AudioSource ) ).GetComponent<AudioSource>();
            source.outputAudioMixerGroup = aGroup;

            //Maeke sure settings are reset
            source.playOnAwake = false;
            source.priority = DEFAULT_PRIORITY;
            return source;
        }

        private void PreloadFX( int aNum )
        {
            // Grows by at most the room left under the cap. With maxTotalSources 10, fxSourceCount
            // 7 and aNum 10, three sources are made. If there is no room, none are made.
            int max = Mathf.Min( aNum, maxTotalSources - fxSourceCount );

            for( int i = 0; i < max; i++ )
            {
                AudioSource source = CreateSource( "AudioFX" + fxSourceCount, _fxGroup );
                _fxAvailable.Add( source );
                source.transform.parent = _availableRoot;
                fxSourceCount++;
            }
        }

        private void PreloadCustom( int aNum )
        {
            // Same growth rule as PreloadFX, counted against customSourceCount.
            int max = Mathf.Min( aNum, maxTotalSources - customSourceCount );

            for( int i = 0; i < max; i++ )
            {
                AudioSource source = CreateSource( "AudioCustom" + customSourceCount, _fxGroup );
                _customAvailable.Add( source );
                source.transform.parent = _availableRoot;
                customSourceCount++;
            }
        }

        private void SetAvailable( int aIndex )
        {
            // The returned source keeps its clip and settings until SetPlaying resets them on its
            // next claim.
            AudioSource source = _fxPlaying[ aIndex ];
            _fxAvailable.Add( source );
            _fxPlaying.RemoveAt( aIndex );
            source.transform.parent = _availableRoot;
        }

        /// <summary>
        /// Resets values a previous effect may have left set.
        /// </summary>
        private void SetPlaying( AudioSource aSource )
        {
            // Restores the FX mixer group, default priority, full volume and normal pitch, which a
            // previous PlayCustom or AudioEvent may have changed.
            _fxPlaying.Add( aSource );
            aSource.outputAudioMixerGroup = _fxGroup;
            aSource.priority = DEFAULT_PRIORITY;
            aSource.volume = 1f;
            aSource.pitch = 1f;
        }

        private void SetAvailableCustom( int aIndex )
        {
            AudioSource source = _customPlaying[ aIndex ];
            _customAvailable.Add( source );
            _customPlaying.RemoveAt( aIndex );
            source.transform.parent = _availableRoot;
        }

        /// <summary>
        /// Same reset as SetPlaying for the custom lists, except that the mixer group is left as it
        /// is.
        /// </summary>
        private void SetPlayingCustom( AudioSource aSource )
        {
            _customPlaying.Add( aSource );
            aSource.priority = DEFAULT_PRIORITY;
            aSource.volume = 1f;
            aSource.pitch = 1f;
        }

        private AudioSource GetFXWithLowestPriority()
        {
            // Returns the playing source with the largest priority value, which Unity treats as
            // least important, and ties keep the earliest entry. The source stays in _fxPlaying
            // while it is still playing, so the caller's new clip replaces its sound. Returns null
            // when nothing is playing.
            if( _fxPlaying.Count == 0 )
                return null;
            AudioSource lowest = _fxPlaying[ 0 ];
            for( int i = 1; i < _fxPlaying.Count; i++ )
            {
                AudioSource source = _fxPlaying[ i ];
                if( source.priority > lowest.priority )
                {
                    lowest = source;
                }
            }
            return lowest;
        }

        private AudioSource GetCustomWithLowestPriority()
        {
            if( _customPlaying.Count == 0 )
                return null;
            AudioSource lowest = _customPlaying[ 0 ];
            for( int i = 1; i < _customPlaying.Count; i++ )
            {
                AudioSource source = _customPlaying[ i ];
                if( source.priority > lowest.priority )
                {
                    lowest = source;
                }
            }
            return lowest;
        }

        private AudioSource GetFXSource()
        {
            AudioSource source;
            // Takes the oldest free source first. With none free, it grows the pool when
            // preloadWhenFinished is set and the cap allows, then retries so the new sources are
            // found. Otherwise it reuses the least important playing source without SetPlaying, so
            // that source keeps its current volume, pitch and group.
            if( _fxAvailable.Count > 0 )
            {
                source = _fxAvailable[ 0 ];
                _fxAvailable.RemoveAt( 0 );
                source.transform.parent = transform;
            }	
            else
            {
                if( preloadWhenFinished && fxSourceCount < maxTotalSources )
                {
                    PreloadFX( preloadAmount );
                    return GetFXSource();
                }
                else
                    return GetFXWithLowestPriority();
            }

            SetPlaying( source );

            return source;
        }

        private AudioSource GetCustomSource()
        {
            // Mirrors GetFXSource for the custom pool, growing it with PreloadCustom. A claimed
            // source is registered through SetPlaying.
            AudioSource source;
            if( _customAvailable.Count > 0 )
            {
                source = _customAvailable[ 0 ];
                _customAvailable.RemoveAt( 0 );
                source.transform.parent = transform;
            }
            else
            {
                if( preloadWhenFinished && customSourceCount < maxTotalSources )
                {
                    PreloadCustom( preloadAmount );
                    return GetCustomSource();
                }
                else
                    return GetCustomWithLowestPriority();
            }

            SetPlaying( source );

            return source;
        }

        private static float GetVolume( float aVol )
        {
            // Converts a linear volume into decibels for the mixer. Input is clamped to 0–1: 1
            // gives 0 dB, 0.5 about -6 dB, 0.1 gives -20 dB, and 0 gives MUTE_VOL.
            aVol = Mathf.Clamp01( aVol );
            if( aVol == 0 )
            {
                return MUTE_VOL; 
            }
            return Mathf.Log10( aVol ) * 20f;
        }

        public string[] GetCustomVolumeNames()
        {
            // Returns the stored array itself, so edits by the caller change the manager's list.
            return _customVolumeNames;
        }

        public AudioMixerGroup[] GetCustomGroups()
        {
            return _customGroups;
        }

        public void SetCustomList( string[] aNames, AudioMixerGroup[] aGroups )
        {
            // Mismatched lengths leave both arrays unchanged, with no message.
            if( aNames.Length == aGroups.Length )
            {
                _customVolumeNames = aNames;
                _customGroups = aGroups;
            }
        }
        //Static Methods
        public static AudioSource PlayFX( AudioClip aClip, bool aLoop = false, int aPriority = DEFAULT_PRIORITY )
        {
            // Priority and loop are set after the claim, because GetFXSource has just reset
            // priority to the default. Once the source stops, Update returns it to the pool.
            AudioSource source = Inst.GetFXSource();
            source.clip = aClip;
            source.Play();
            source.priority = aPriority;
            source.loop = aLoop;
            return source;
        }

        public static AudioSource PlayFX( AudioClip aClip, Vector3 aPos, bool aLoop = false, int aPriority = DEFAULT_PRIORITY )
        {
            AudioSource source = PlayFX( aClip, aLoop, aPriority );
            source.transform.position = aPos;
            return source;
        }

        public static AudioSource PlayRandomFX( IList<AudioClip> aClips, bool aLoop = false, int aPriority = DEFAULT_PRIORITY )
        {
            // Random.Range with int arguments excludes the upper bound, so the index runs from 0
            // to Count - 1.
            return PlayFX( aClips[ Random.Range( 0, aClips.Count ) ], aLoop, aPriority );
        }

        public static AudioSource PlayRandomFX( IList<AudioClip> aClips, Vector3 aPos, bool aLoop = false, int aPriority = DEFAULT_PRIORITY )
        {
            AudioSource source = PlayRandomFX( aClips, aLoop, aPriority );
            source.transform.position = aPos;
            return source;
        }

        public static AudioSource PlayFX( AudioEvent aEvent, bool aLoop, int aPriority )
        {
            AudioSource source = Inst.GetFXSource();
            // The event chooses the clip, volume and pitch and starts playback. Loop and priority
            // are applied afterwards and override whatever the event set.
            aEvent.Play( source );
            source.priority = aPriority;
            source.loop = aLoop;
            return source;
        }

        public static AudioSource PlayFX( AudioEvent aEvent, bool aLoop = false )
        {
            // Uses the priority stored on the event.
            return PlayFX( aEvent, aLoop, aEvent.priority );
        }

        public static AudioSource PlayFX( AudioEvent aEvent, Vector3 aPos, bool aLoop = false )
        {
            AudioSource source = PlayFX( aEvent, aLoop );
            source.transform.position = aPos;
            return source;
        }

        public static AudioSource PlayFX( AudioEvent aEvent, Vector3 aPos, bool aLoop, int aPriority )
        {
            AudioSource source = PlayFX( aEvent, aLoop, aPriority );
            source.transform.position = aPos;
            return source;
        }

        public static void PlayMusic( AudioClip aClip )
        {
            // Does nothing when the clip is already assigned, even if that source is stopped.
            // Otherwise it switches immediately at full volume and cuts off the current clip.
            if( Inst._musicSource.clip == aClip )
                return;
            Inst._musicSource.clip = aClip;
            Inst._musicSource.volume = 1f;
            Inst._musicSource.Play();
        }

        public static void PlayMusic( AudioClip aClip, float aFadeTime )
        {
            // Crossfades only when music is playing and the clip differs, otherwise it switches
            // immediately. A call during an ongoing fade replaces and restarts the incoming clip
            // but keeps _timer, so the fade continues from its current point, measured against the
            // new aFadeTime.
            if( Inst._musicSource.isPlaying && Inst._musicSource.clip != aClip )
            {
                Inst._fadeTime = aFadeTime;
                Inst._musicSource2.volume = 0f;
                Inst._musicSource2.clip = aClip;
                Inst._musicSource2.Play();
                if( !Inst._fadingMusic )
                {
                    Inst._timer = 0f;
                }
                Inst._fadingMusic = true;
            }
            else
            {
                PlayMusic( aClip );
            }
        }
        //CustomPlay
        public static AudioSource PlayCustom( AudioClip aClip, int aCustomGroup, bool aLoop = false, int aPriority = DEFAULT_PRIORITY )
        {
            AudioSource source = Inst.GetFXSource();
            // The group is set after the claim because SetPlaying has just reset it to _fxGroup.
            // The FX pool is used here, not the custom pool.
            source.outputAudioMixerGroup = GetCustomGroup( aCustomGroup );
            source.clip = aClip;
            source.Play();
            source.priority = aPriority;
            source.loop = aLoop;
            return source;
        }


        //Volumes
        public static void SetMasterVol( float aVol )
        {
            // Scales all audio heard by the listener, outside the mixer.
            AudioListener.volume = aVol;
        }

        public static float GetMasterVol()
        {
            return AudioListener.volume;
        }

        public static void SetFXVol( float aVol )
        {
            // Does nothing when no mixer is assigned. The value written is in decibels from
            // GetVolume.
            if( Inst._audioMixer != null )
                Inst._audioMixer.SetFloat( Inst._fxVolumeName, GetVolume( aVol ) );
        }

        public static void SetMusicVol( float aVol )
        {
            if( Inst._audioMixer != null )
                Inst._audioMixer.SetFloat( Inst._musicVolumeName, GetVolume( aVol ) );
        }

        public static void SetCustomVol( int aIndex, float aVol )
        {
            // Also ignores indices outside _customVolumeNames.
            if( Inst._audioMixer != null && aIndex >= 0 && aIndex < Inst._customVolumeNames.Length )
                Inst._audioMixer.SetFloat( Inst._customVolumeNames[ aIndex ], GetVolume( aVol ) );
        }

        public static AudioMixerGroup GetCustomGroup( int aIndex )
        {
            // An out-of-range index returns null, which leaves the source with no mixer group.
            if( Inst._customGroups.Length > aIndex )
                if( aIndex >= 0 )
                    return Inst._customGroups[ aIndex ];
            return null;
        }
    }
}

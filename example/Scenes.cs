// The scenes' content, built in code where Unity would load scene files. Art and sound are blank
// placeholders: clips have a length and nothing else.
using System;
using GartaLio;
using GartaLio.Audio;
using GartaLio.ObmeLio;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    public const int PLAYER_LAYER = 8;

    /// <summary>Build order: Menu is 0.</summary>
    public static void Register()
    {
        Engine.AddScene("Menu", Menu);
        Engine.AddScene("Level1", Level1);
        Engine.AddScene("Level2", Level2);
        Engine.AddScene("AudioTest", AudioTest);
    }

    public static void Menu()
    {
        GameObject global = new GameObject("Global", typeof(CGlobal));
        Engine.Set(global.GetComponent<CGlobal>(), ("m_Music", Clip("MenuMusic", 60)));
        AudioManager audio = new GameObject("AudioManager", typeof(AudioManager)).GetComponent<AudioManager>();
        audio.transform.SetParent(global.transform);
        audio.maxTotalSources = 8;

        CMainMenu menu = new GameObject("MainMenu", typeof(CMainMenu)).GetComponent<CMainMenu>();
        Engine.Set(menu, ("m_Levels", new[] { "Level1", "Level2" }),
            ("m_LevelButtons", new[] { Button("Level1", () => menu.LoadLevel(0)), Button("Level2", () => menu.LoadLevel(1)) }));

        CInputConfig config = ScriptableObject.CreateInstance<CInputConfig>();
        config.maps = new[] { new CInputConfig.JoystickMap { names = new[] { "Xbox" }, map = Map("XboxMap", 1, 2, 4, 5, 9, 10, 6, 7) } };
        config.defaultMap = Map("DefaultMap", 1, 2, 3, 4, 5, 6, 7, 8);
        config.defaultAxisSprites = Array.ConvertAll(CEnumUtils.GetValues<CJoystick.Axis>(), a => new CJoystickMap.AxisSprite { axis = a, sprite = new Sprite { name = a.ToString() } });
        Engine.Set(new GameObject("InputManager", typeof(CInputManager)).GetComponent<CInputManager>(), ("_inputConfig", config));
    }

    /// <summary>The ten buttons read Unity's buttons 0 to 9; sticks, triggers and d-pad read the given axes.</summary>
    static CJoystickMap Map(string name, params int[] axes)
    {
        CJoystickMap map = ScriptableObject.CreateInstance<CJoystickMap>();
        map.name = name;
        map.entries = Array.ConvertAll(CEnumUtils.GetValues<CJoystick.Axis>(), a => (int)a < 10
            ? new CJoystickMap.Entry { axis = a, isButton = true, number = (int)a }
            : new CJoystickMap.Entry { axis = a, number = axes[(int)a - 10] });
        return map;
    }

    /// <summary>
    /// A first ride takes the open branch to the dead end and its key; riding back past the
    /// junction and forward again opens the door to the goal.
    /// </summary>
    public static void Level1()
    {
        CGameManager manager = Level(24, 12);
        CNode start = Node("Start", 0, 0), junction = Node("Junction", 6, 0), goal = Node("Goal", 12, 3), deadEnd = Node("DeadEnd", 12, -3);
        CDoor door = new GameObject("Door", typeof(CDoor)).GetComponent<CDoor>();
        Engine.Set(door, ("m_KeyID", 1), ("m_OnDoorOpen", Event(() => Debug.Log("Door opened"))));
        Engine.Set(start, ("m_Connections", new[] { Link(junction) }));
        Engine.Set(junction, ("m_Connections", new[] { Link(goal, door.gameObject), Link(deadEnd) }));
        Engine.Set(manager, ("m_StartNode", start));
        Box("GoalTrigger", 12, 3, 1, 1, typeof(CWinTrigger));
        Switch("KeySwitch", 12, -3, () => manager.GetKey(1));
    }

    /// <summary>
    /// Straight rails past one enemy of each kind; the pike's tall body always reaches the rail.
    /// </summary>
    public static void Level2()
    {
        CGameManager manager = Level(48, 12);
        CNode[] nodes = new CNode[6];
        for (int i = 0; i < nodes.Length; i++)
            nodes[i] = Node("Node" + i, i * 8, 0);
        // Written the older way, in m_Next; the editor's gizmo pass moves them into the connections.
        for (int i = 0; i + 1 < nodes.Length; i++)
            Engine.Set(nodes[i], ("m_Next", new[] { nodes[i + 1] }), ("m_Connections", new[] { Link(null) }));
        Engine.DrawGizmos();
        foreach (CNode node in nodes)
            node.CreateLines();
        Engine.Set(manager, ("m_StartNode", nodes[0]));

        TrapEnemyController trap = Enemy<TrapEnemyController>("Trap", 4, 3, 0.5f);
        Switch("TrapTrigger", 2, 0, trap.OnTriggerBox);
        Enemy<CrossingEnemyController>("Crossing", 8, 2, 0.5f);
        Enemy<HidraEnemyController>("Hidra", 13, 2, 0.5f);
        GameObject swarm = new GameObject("Swarm", typeof(SwarmEnemyPrefabController));
        swarm.GetComponent<SwarmEnemyPrefabController>().CrossingFrames = 240;
        SpriteMask mask = Obj("SwarmMask", 18, 2.5f, typeof(SpriteMask)).GetComponent<SpriteMask>();
        mask.bounds = new Bounds(mask.transform.position, new Vector3(4, 1, 0));
        mask.transform.SetParent(swarm.transform);
        SwarmEnemyController sprites = Enemy<SwarmEnemyController>("SwarmSprites", 18, 2.5f, 0.5f);
        sprites.gameObject.AddComponent<Renderer>().bounds = new Bounds(sprites.transform.position, new Vector3(1, 1, 0));
        sprites.spriteMask = mask;
        sprites.transform.SetParent(swarm.transform);
        Enemy<PikeEnemyController>("Pike", 28, -2, 5);
    }

    public static void AudioTest()
    {
        AudioManager audio = new GameObject("AudioManager", typeof(AudioManager)).GetComponent<AudioManager>();
        AudioMixerGroup group = new AudioMixerGroup { name = "Master" };
        Engine.Set(audio, ("_audioMixer", new AudioMixer { name = "Mixer" }), ("_musicGroup", group), ("_fxGroup", group));
        audio.maxTotalSources = 4;
        audio.preloadAmount = 2;
        audio.preloadWhenFinished = true;

        SimpleAudioEvent shot = Simple(Clip("Shot1", 0.5f), Clip("Shot2", 0.5f));
        CompositeAudioEvent mix = ScriptableObject.CreateInstance<CompositeAudioEvent>();
        mix.Entries = new[]
        {
            new CompositeAudioEvent.CompositeEntry { Event = shot, Weight = 1 },
            new CompositeAudioEvent.CompositeEntry { Event = Simple(Clip("Bell", 1)), Weight = 3 }
        };
        CAudioManagerTest test = new GameObject("AudioManagerTest", typeof(CAudioManagerTest)).GetComponent<CAudioManagerTest>();
        Engine.Set(test, ("_music1", Clip("Music1", 60)), ("_music2", Clip("Music2", 60)), ("_fx", new AudioEvent[] { shot, mix }));
        Button("Music1", test.PlayMusic1);
        Button("Music2", test.PlayMusic2);
        Button("FX0", () => test.PlayFX(0));
        Button("FX1", () => test.PlayFX(1));
        Button("FX5", () => test.PlayFX(5));
    }

    static SimpleAudioEvent Simple(params AudioClip[] clips)
    {
        SimpleAudioEvent simple = ScriptableObject.CreateInstance<SimpleAudioEvent>();
        simple.clips = clips;
        simple.volume = new RangedFloat { minValue = 0.5f, maxValue = 1 };
        simple.pitch = new RangedFloat { minValue = 0.8f, maxValue = 1.2f };
        return simple;
    }

    /// <summary>What every level holds: the game manager, the player, the camera and its bounds, pause buttons.</summary>
    static CGameManager Level(float width, float height)
    {
        CGameManager manager = new GameObject("GameManager", typeof(CGameManager)).GetComponent<CGameManager>();

        GameObject player = Box("Player", 0, 0, 0.5f, 0.5f, typeof(CPlayer), typeof(Animator), typeof(AudioSource)).gameObject;
        player.layer = PLAYER_LAYER;
        AudioSource rail = player.GetComponent<AudioSource>();
        rail.clip = Clip("Rail", 1);
        rail.loop = true;
        rail.playOnAwake = false;
        ParticleSystem reverse = new GameObject("ReverseParticles", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        reverse.loop = true;
        reverse.transform.SetParent(player.transform);
        GameObject dieParticles = new GameObject("DieParticles", typeof(CFX_AutoDestructShuriken), typeof(CFX_ShurikenThreadFix), typeof(CFX_InspectorHelp));
        dieParticles.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        dieParticles.SetActive(false);
        Engine.Set(player.GetComponent<CPlayer>(), ("m_Animator", player.GetComponent<Animator>()), ("m_RailSound", rail),
            ("m_ReverseParticles", reverse), ("m_DieParticles", dieParticles));

        GameObject camera = new GameObject("Camera", typeof(CameraControl));
        GameObject effect = new GameObject("ReverseEffect");
        effect.transform.SetParent(camera.transform);
        effect.SetActive(false);
        Engine.Set(camera.GetComponent<CameraControl>(), ("m_Bounds", Box("CameraBounds", width / 2 - 4, 0, width, height)), ("m_ReverseEffect", effect));

        Button("Pause", () => manager.SetPause(true));
        Button("Resume", () => manager.SetPause(false));
        return manager;
    }

    static CNode Node(string name, float x, float y)
    {
        return Obj(name, x, y, typeof(CNode)).GetComponent<CNode>();
    }

    /// <summary>Leaves and enters nodes level; a door makes the connection conditional on it.</summary>
    static CNode.Connection Link(CNode node, GameObject door = null)
    {
        return new CNode.Connection
        {
            node = node,
            condition = door == null ? CNode.Condition.None : CNode.Condition.ConditionalObject,
            target = door,
            directionForward = new Vector3(3, 0, 0),
            directionBack = new Vector3(-3, 0, 0)
        };
    }

    static T Enemy<T>(string name, float x, float y, float height) where T : EnemyController
    {
        return Box(name, x, y, 0.5f, height, typeof(T), typeof(Animator)).GetComponent<T>();
    }

    /// <summary>A trigger box that calls onEnter when the player enters it.</summary>
    static void Switch(string name, float x, float y, UnityAction onEnter)
    {
        Engine.Set(Box(name, x, y, 1, 2, typeof(CTriggerSwitch)).GetComponent<CTriggerSwitch>(),
            ("m_LayerMask", (LayerMask)(1 << PLAYER_LAYER)), ("m_OnTriggerEnter", Event(onEnter)));
    }

    static BoxCollider2D Box(string name, float x, float y, float width, float height, params Type[] types)
    {
        BoxCollider2D box = Obj(name, x, y, types).AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    static GameObject Obj(string name, float x, float y, params Type[] types)
    {
        GameObject g = new GameObject(name, types);
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    static Button Button(string name, UnityAction onClick)
    {
        Button button = new GameObject(name, typeof(Button)).GetComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static UnityEvent Event(UnityAction call)
    {
        UnityEvent e = new UnityEvent();
        e.AddListener(call);
        return e;
    }

    static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }
}

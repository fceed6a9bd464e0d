using System.IO;
using System.Linq;
using GartaLio.Audio;
using GartaLio.ObmeLio;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test for each job in JOBS.md, through the scenes the start builds.</summary>
public class JobTests : EngineTest
{
    [Fact]
    public void GlobalObjectOutlivesSceneLoadsAndStartsMusicAFrameLater()
    {
        Engine.Load("Menu");
        Engine.Frame();
        Assert.Empty(Playing());
        Engine.Frame();
        AudioSource music = Playing().Single();
        Assert.Equal("MenuMusic", music.clip.name);

        CGlobal global = CGlobal.Inst;
        SceneManager.LoadSceneAsync(0);
        Engine.Run(3);
        Assert.Same(global, Object.FindObjectsOfType<CGlobal>().Single());
        Assert.Single(Object.FindObjectsOfType<AudioManager>());
        Assert.Same(music, Playing().Single());
    }

    [Fact]
    public void MenuEnablesLevelsUpToSavedLevelAndLoadsTheClickedOne()
    {
        Engine.Load("Menu");
        Engine.Frame();
        Assert.True(Find<Button>("Level1").interactable);
        Assert.False(Find<Button>("Level2").interactable);

        Engine.Click("Level2");
        Engine.Frame();
        Assert.Equal("Menu", Engine.SceneName);
        Engine.Click("Level1");
        Engine.Frame();
        Assert.Equal("Level1", Engine.SceneName);
        Assert.Equal(1, CSaveGame.Inst.currentLevel);
    }

    [Fact]
    public void ProgressIsSavedAndLoadedOnAFreshStart()
    {
        Assert.Equal(0, CSaveGame.Inst.level);
        CSaveGame.Inst.level = 1;
        CSaveGame.Save();

        Engine.Reset();
        Scenes.Register();
        CSaveGame.Load();
        Engine.Load("Menu");
        Engine.Frame();
        Assert.Equal(1, CSaveGame.Inst.level);
        Assert.True(Find<Button>("Level2").interactable);
    }

    [Fact]
    public void LevelStartPlacesPlayerAndFadesInBeforeMoving()
    {
        Engine.Load("Level1");
        Engine.Frame();
        Texture2D screen = Get<Texture2D>(CGameManager.Inst, "m_ScreenTexture");
        Assert.Equal(1, screen.GetPixel(0, 0).a, 2);
        Engine.Run(59);
        Assert.Equal(0.5f, screen.GetPixel(0, 0).a, 1);
        Engine.Run(58);
        AssertNear(Vector3.zero, Player.transform.position);
        Engine.Run(10);
        Assert.True(Player.transform.position.x > 0.1f);
        Assert.True(RailSound.isPlaying);
    }

    [Fact]
    public void PlayerRidesAtItsSpeedAndStopsAtTheDeadEnd()
    {
        Engine.Load("Level1");
        Engine.Run(121 + 120);
        AssertNear(new Vector3(6, 0, 0), Player.transform.position, 0.2f);
        Engine.Run(180);
        AssertNear(new Vector3(12, -3, 0), Player.transform.position);
        Assert.False(RailSound.isPlaying);
        Engine.Run(30);
        AssertNear(new Vector3(12, -3, 0), Player.transform.position);
    }

    [Fact]
    public void HoldingAKeyRidesBackAndReleasingRidesForward()
    {
        Engine.Load("Level1");
        Engine.Run(420);
        GameObject effect = Get<GameObject>(CameraControl.Inst, "m_ReverseEffect");
        ParticleSystem particles = Get<ParticleSystem>(Player, "m_ReverseParticles");
        Engine.KeyHeld = true;
        Engine.Run(30);
        Assert.Equal(-1, RailSound.pitch);
        Assert.True(RailSound.isPlaying);
        Assert.True(particles.isPlaying);
        Assert.True(effect.activeSelf);
        Engine.Run(60);
        Vector3 back = Player.transform.position;
        Assert.True(back.x < 6 && back.y == 0, back.ToString());

        Engine.KeyHeld = false;
        Engine.Run(20);
        Assert.Equal(1, RailSound.pitch);
        Assert.False(particles.isPlaying);
        Assert.False(effect.activeSelf);
        Assert.True(Player.transform.position.x > back.x);
    }

    [Fact]
    public void KeyFromTheSwitchOpensTheDoorOnTheWayBack()
    {
        Engine.Load("Level1");
        Engine.Frame();
        int opened = 0;
        Get<UnityEvent>(Object.FindObjectOfType<CDoor>(), "m_OnDoorOpen").AddListener(() => opened++);
        Engine.Run(420);
        Assert.True(Player.HasKey(1));
        Hold(90);
        Engine.Run(100);
        Assert.Equal(1, opened);
        Assert.False(Player.HasKey(1));
        Assert.True(Player.transform.position.y > 0.5f);
    }

    [Fact]
    public void EnemiesRunTheirScriptsFrameByFrame()
    {
        Engine.Load("Level2");
        Engine.Run(10);
        Assert.Equal(0, Find<PikeEnemyController>("Pike").transform.position.y, 3);
        CrossingEnemyController crossing = Find<CrossingEnemyController>("Crossing");
        Assert.Equal(3, crossing.transform.position.y, 3);
        Assert.True(crossing.GetComponent<Animator>().GetBool("moving"));
        Assert.False(Find<HidraEnemyController>("Hidra").GetComponent<Animator>().GetBool("moving"));
        SwarmEnemyController swarm = Find<SwarmEnemyController>("SwarmSprites");
        Assert.Equal(20.5f, swarm.transform.position.x, 3);
        Assert.Equal(240, swarm.CrossingFrames);
        Engine.Run(2);
        Assert.False(crossing.GetComponent<Animator>().GetBool("moving"));

        Transform trap = Find<TrapEnemyController>("Trap").transform;
        Engine.Run(100);
        Assert.Equal(3, trap.position.y, 3);
        Engine.Run(140);
        Assert.Equal(2, trap.position.y, 3);
        Assert.True(Find<HidraEnemyController>("Hidra").transform.position.x < 13);
    }

    [Fact]
    public void TouchingAnEnemyKillsThePlayerAndReloadsTheLevel()
    {
        Engine.Load("Level2");
        Engine.Frame();
        int died = 0;
        Get<UnityEvent>(Player, "m_OnDie").AddListener(() => died++);
        Get<UnityEvent>(CGameManager.Inst, "m_OnDie").AddListener(() => died++);
        Engine.Run(700);
        Assert.Equal(2, died);
        Assert.False(RailSound.isPlaying);
        Assert.True(Time.timeScale < 1);
        ParticleSystem particles = Object.FindObjectsOfType<ParticleSystem>().Single(p => p.name == "DieParticles(Clone)");
        Assert.Equal(Player.transform.position.x, particles.transform.position.x);

        CPlayer dead = Player;
        Engine.Run(240);
        Assert.False(particles.gameObject.activeSelf);
        Assert.Equal("Level2", Engine.SceneName);
        Assert.True(dead == null);
        AssertNear(Vector3.zero, Player.transform.position);
    }

    [Fact]
    public void WinFadesToTheWinColourSavesAndLoadsTheMenu()
    {
        CSaveGame.Inst.currentLevel = 1;
        Engine.Load("Level1");
        Engine.Run(130);
        Player.transform.position = new Vector3(12, 3, 0);
        Engine.Frame();
        Engine.Run(120);
        Color screen = Get<Texture2D>(CGameManager.Inst, "m_ScreenTexture").GetPixel(0, 0);
        Assert.Equal(1, screen.r);
        Assert.Equal(0.5f, screen.a, 1);
        Assert.Equal(0.5f, Time.timeScale, 1);

        Engine.Run(130);
        Assert.Equal("Menu", Engine.SceneName);
        Assert.Equal(1, Time.timeScale);
        CSaveGame.Load();
        Assert.Equal(1, CSaveGame.Inst.level);

        CSaveGame.Inst.level = 2;
        Engine.Load("Level1");
        CGameManager.Inst.Win();
        Engine.Run(250);
        CSaveGame.Load();
        Assert.Equal(2, CSaveGame.Inst.level);
    }

    [Fact]
    public void PauseFreezesTheRideAndObstructionBlocksReversing()
    {
        Engine.Load("Level1");
        Engine.Run(150);
        Engine.Click("Pause");
        Engine.Run(5);
        Vector3 paused = Player.transform.position;
        Engine.Run(30);
        Assert.Equal(0, Time.timeScale);
        AssertNear(paused, Player.transform.position, 0.001f);

        Engine.Click("Resume");
        CGameManager.Inst.inputObstruction += () => true;
        Hold(30);
        Assert.Equal(1, RailSound.pitch);
        Assert.True(Player.transform.position.x > paused.x + 1);
    }

    [Fact]
    public void CameraFollowsThePlayerInsideItsBounds()
    {
        Engine.Load("Level1");
        Engine.Frame();
        AssertNear(new Vector3(-4 + 5 * 1920 / 1080f, 0, -10), CameraControl.Inst.transform.position);
        Engine.Run(320);
        Assert.Equal(Player.transform.position.x, CameraControl.Inst.transform.position.x, 3);
        Engine.Run(100);
        AssertNear(new Vector3(20 - 5 * 1920 / 1080f, -1, -10), CameraControl.Inst.transform.position);
    }

    [Fact]
    public void RailsAreBakedAfterTheGizmoPassMovesOldLinks()
    {
        Engine.Load("Level2");
        CNode first = Find<CNode>("Node0");
        Assert.Same(Find<CNode>("Node1"), first.GetConnection(0).node);
        Assert.Empty(Get<CNode[]>(first, "m_Next"));
        Assert.Equal(32, first.GetConnection(0).positions.Length);

        Engine.Set(first, ("m_Next", new[] { Find<CNode>("Node2") }));
        Engine.DrawGizmos();
        Assert.Same(Find<CNode>("Node2"), first.Next(0));
    }

    [Fact]
    public void AudioManagerPlaysPooledFXCustomGroupsAndSetsVolumes()
    {
        AudioClip clip = AudioClip.Create("Blip", 4410, 1, 44100, false);
        Engine.Load("Level1");
        Assert.True(AudioManager.PlayFX(clip).isPlaying);
        Engine.Load("AudioTest");
        Engine.Frame();
        AudioSource first = AudioManager.PlayFX(clip, new Vector3(1, 2, 0));
        Assert.True(first.isPlaying);
        AssertNear(new Vector3(1, 2, 0), first.transform.position);
        Engine.Run(8);
        Assert.False(first.isPlaying);
        Assert.Contains(first, Get<System.Collections.Generic.List<AudioSource>>(AudioManager.Inst, "_fxAvailable"));
        Assert.Same(clip, AudioManager.PlayRandomFX(new[] { clip }).clip);

        AudioMixerGroup voices = new AudioMixerGroup();
        AudioManager.Inst.SetCustomList(new[] { "none", "voiceVol" }, new[] { new AudioMixerGroup(), voices });
        Assert.Same(voices, AudioManager.PlayCustom(clip, 1).outputAudioMixerGroup);
        AudioManager.SetCustomVol(1, 0.1f);
        AudioManager.SetFXVol(0.5f);
        AudioManager.SetMasterVol(0.25f);
        float db;
        Assert.True(AudioManager.Inst.audioMixer.GetFloat("voiceVol", out db));
        Assert.Equal(-20, db, 3);
        AudioManager.Inst.audioMixer.GetFloat("fxVol", out db);
        Assert.Equal(-6.02f, db, 2);
        Assert.Equal(0.25f, AudioManager.GetMasterVol());
        Engine.Run(8);
        Assert.All(new[] { AudioManager.PlayFX(clip), AudioManager.PlayFX(clip) }, s => Assert.Same(AudioManager.Inst.fxGroup, s.outputAudioMixerGroup));
    }

    [Fact]
    public void AudioTestPanelFadesMusicAndPlaysEventsInRange()
    {
        Engine.Load("AudioTest");
        Engine.Frame();
        Engine.Click("Music1");
        Engine.Click("Music2");
        Engine.Run(60);
        Assert.Equal(new[] { "Music1", "Music2" }, Playing().Select(s => s.clip.name).OrderBy(n => n));
        Assert.All(Playing(), s => Assert.Equal(0.5f, s.volume, 1));
        Engine.Run(70);
        Assert.Equal("Music2", Playing().Single().clip.name);

        Engine.Click("FX0");
        Engine.Click("FX0");
        AudioSource[] shots = Playing().Where(s => s.clip.name.StartsWith("Shot")).ToArray();
        Assert.All(shots, s => Assert.InRange(s.volume, 0.5f, 1f));
        Assert.All(shots, s => Assert.InRange(s.pitch, 0.8f, 1.2f));
        Assert.NotEqual(shots[0].volume, shots[1].volume);
        Assert.NotEqual(shots[0].pitch, shots[1].pitch);
        Engine.Click("FX5");
        Assert.Equal(3, Playing().Length);
    }

    [Fact]
    public void JoystickManagerFindsPadsPicksMapsAndRechecksOnChange()
    {
        Engine.JoystickNames = new[] { "Wireless XBOX Controller", "", "Generic Pad" };
        Engine.Load("Menu");
        Engine.Frame();
        CInputManager input = CInputManager.Inst;
        string[] names = null;
        input.GetJoystickNames(ref names);
        Assert.Equal(new[] { "Wireless XBOX Controller", "EMPTY", "Generic Pad" }, names);
        Assert.Equal("XboxMap", input.GetJoystick(0).GetMap().name);
        Assert.Equal("DefaultMap", input.GetJoystick(2).GetMap().name);
        Assert.Equal("XboxMap", input.GetJoystickMap("my xbox pad").name);
        Assert.Equal("B", input.GetDefaultSprite(CJoystick.Axis.B).name);

        System.Collections.Generic.List<string> seen = new System.Collections.Generic.List<string>();
        input.SetJoystickChangeCallback(() => seen.Add(input.GetJoystick(0).GetMap().name));
        Engine.JoystickNames = new[] { "Generic Pad" };
        Engine.Frame();
        Assert.Equal(new[] { "DefaultMap" }, seen);
        Assert.Null(input.GetJoystick(1));

        StringWriter log = new StringWriter();
        System.IO.TextWriter console = System.Console.Out;
        System.Console.SetOut(log);
        input.PrintMaps();
        System.Console.SetOut(console);
        Assert.Contains("DefaultMap", log.ToString());
        Assert.Contains("LeftStickX: axis 1", log.ToString());
    }

    [Fact]
    public void JoystickQueriesReadTheDeviceThroughThePadsMap()
    {
        Engine.JoystickNames = new[] { "Xbox Pad", "Xbox Pad" };
        Engine.Load("Menu");
        Engine.Frame();
        Engine.Inputs["joystick 2 button 0"] = 1;
        Engine.Inputs["joystick 2 axis 9"] = 0.6f;
        Engine.Inputs["joystick 2 axis 1"] = -0.8f;
        Engine.Frame();
        Assert.True(CInputControl.GetButtonDown(1, CJoystick.Axis.A));
        Assert.False(CInputControl.GetButtonDown(0, CJoystick.Axis.A));
        Assert.Equal(1, CInputControl.GetJoystickDown(CJoystick.Axis.A));
        Assert.True(CInputControl.GetTriggerDown(1, CJoystick.Axis.LT, 0.5f));
        Assert.False(CInputControl.GetTrigger(1, CJoystick.Axis.LT));
        Assert.True(CInputControl.GetAxisNegativeDown(1, CJoystick.Axis.LeftStickX));
        Assert.False(CInputControl.GetAxisPositiveDown(1, CJoystick.Axis.LeftStickX));
        Assert.Equal(-0.8f, CInputControl.GetAxis(1, CJoystick.Axis.LeftStickX));

        Engine.Frame();
        Assert.True(CInputControl.GetButton(1, CJoystick.Axis.A));
        Assert.False(CInputControl.GetButtonDown(1, CJoystick.Axis.A));
        Assert.False(CInputControl.GetTriggerDown(1, CJoystick.Axis.LT, 0.5f));
        Assert.Equal(1, CInputControl.GetJoystickPressed(CJoystick.Axis.A));
        Engine.Inputs["joystick 2 button 0"] = 0;
        Engine.Frame();
        Assert.True(CInputControl.GetButtonUp(1, CJoystick.Axis.A));
        Assert.Equal(-1, CInputControl.GetJoystickDown(CJoystick.Axis.A));
        Assert.False(CInputControl.GetButton(5, CJoystick.Axis.A));

        CInputControl.VibrateMotor(1, 0, 1f, 2f, 0.1f);
        CInputControl.Vibrate(0, 0.3f, 0.7f);
        Engine.Run(6);
        Assert.Equal(1f, CInputManager.Inst.GetJoystick(1).vibration.left.intensity, 3);
        Assert.Equal(0.7f, CInputManager.Inst.GetJoystick(0).vibration.right.intensity);
    }

    [Fact]
    public void ParticleHelpersRestartTogetherAndDestroyWhenDone()
    {
        GameObject effect = null;
        Engine.Build(() =>
        {
            effect = new GameObject("Effect", typeof(CFX_ShurikenThreadFix), typeof(CFX_AutoDestructShuriken), typeof(CFX_InspectorHelp));
            new GameObject("Child", typeof(ParticleSystem)).transform.SetParent(effect.transform);
        });
        ParticleSystem[] systems = effect.GetComponentsInChildren<ParticleSystem>();
        Assert.Equal(2, systems.Length);
        Assert.All(systems, s => Assert.False(s.isPlaying));
        Engine.Frame();
        Assert.All(systems, s => Assert.True(s.isPlaying));
        Engine.Run(100);
        Assert.True(effect == null);

        CFX_InspectorHelp help = new GameObject("Help", typeof(CFX_InspectorHelp)).GetComponent<CFX_InspectorHelp>();
        help.Locked = true;
        typeof(CFX_InspectorHelp).GetMethod("Unlock", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(help, null);
        Assert.False(help.Locked);
    }
}

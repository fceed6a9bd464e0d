/*
 * Checks game rules through the shared EngineTest harness. Each fact loads a scene or builds
 * objects, advances time with Engine.Frame or Engine.Run, and then asserts on rail routing, keys
 * and doors, trigger layers, enemy scripts, spawn pooling, weighted audio events, the audio pools
 * and mixer volumes, and pad vibration. Private fields and events are reached by string name
 * through Get, so renaming a serialized field such as m_OnDoorOpen is not caught by the compiler.
 * Some facts change process-wide state, such as the current culture, the error writer or the saved
 * level, before or around a scene load.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GartaLio.Audio;
using GartaLio.ObmeLio;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests : EngineTest
{
    /// <summary>
    /// Feeds a fixed script: a valid float change, then an int change whose value is not a number
    /// plus a move vector, then a bool change with an extra fourth word, then an endless run of
    /// valid int changes so the pattern never runs out while frames advance.
    /// </summary>
    class ScriptedEnemy : EnemyController
    {
        public override IEnumerable<EnemyCommand> EnemyPattern
        {
            get
            {
                yield return new EnemyCommand { propertyChange = "float speed 2.5" };
                yield return new EnemyCommand { propertyChange = "int count seven", vector = new Vector2(1, 0) };
                yield return new EnemyCommand { propertyChange = "bool on true extra" };
                while (true)
                    yield return new EnemyCommand { propertyChange = "int count 3" };
            }
        }
    }

    [Fact]
    public void JunctionFallsBackToLastConnectionAndDoorTakesOneKeyOnce()
    {
        Engine.Load("Level1");
        Engine.Frame();
        CNode junction = Find<CNode>("Junction"), goal = Find<CNode>("Goal");
        int opened = 0;
        Get<UnityEvent>(Object.FindObjectOfType<CDoor>(), "m_OnDoorOpen").AddListener(() => opened++);
        Assert.Same(Find<CNode>("DeadEnd"), junction.GetFirst().node);
        // Connection 1 is made conditional and aimed at connection 0's target, so with no key held
        // the junction must still answer DeadEnd.
        junction.GetConnection(1).condition = CNode.Condition.ConditionalObject;
        junction.GetConnection(1).target = junction.GetConnection(0).target;
        Assert.Same(Find<CNode>("DeadEnd"), junction.GetFirst().node);
        Assert.Null(goal.GetFirst());

        // Key 1 is picked twice and key 2 once. Asking the junction twice must still count a
        // single door opening.
        Player.GetKey(1);
        Player.GetKey(1);
        Player.GetKey(2);
        Assert.Same(goal, junction.GetFirst().node);
        Assert.Same(goal, junction.GetFirst().node);
        Assert.Equal(1, opened);
        Assert.True(Player.HasKey(1));
        // UseKey removes only key 1. Key 2 stays, and key 3 was never picked.
        Player.UseKey(1);
        Assert.False(Player.HasKey(1));
        Assert.True(Player.HasKey(2));
        Assert.False(Player.HasKey(3));
    }

    [Fact]
    public void ReverseRideTurnsForwardAtTheFirstNode()
    {
        Engine.Load("Level1");
        // After 200 forward frames the held key reverses the ride. By 60 more frames the player
        // should have reached the first node and turned forward, so x grows over the next 10.
        Engine.Run(200);
        Engine.KeyHeld = true;
        Engine.Run(60);
        float x = Player.transform.position.x;
        Engine.Run(10);
        Assert.True(Player.transform.position.x > x);
        // Once the ride runs forward again, rail pitch is back to 1 and the reverse effect is off.
        Assert.Equal(1, RailSound.pitch);
        Assert.False(Get<GameObject>(CameraControl.Inst, "m_ReverseEffect").activeSelf);
    }

    [Fact]
    public void TriggerSwitchAnswersOnlyItsLayersOnEnterAndExit()
    {
        Engine.Load("Level1");
        Engine.Frame();
        CTriggerSwitch keySwitch = Find<CTriggerSwitch>("KeySwitch");
        int exits = 0;
        Get<UnityEvent>(keySwitch, "m_OnTriggerExit").AddListener(() => exits++);
        // The new collider starts on the default layer, so entering KeySwitch must not grant key
        // 1.
        GameObject other = new GameObject("Other", typeof(BoxCollider2D));
        other.transform.position = keySwitch.transform.position;
        Engine.Frame();
        Assert.False(Player.HasKey(1));

        other.transform.position = Vector3.zero;
        Engine.Frame();
        // Leaving on the ignored layer must not count as an exit. On the player layer, the next
        // entry grants key 1 and the next exit counts once.
        other.layer = Scenes.PLAYER_LAYER;
        other.transform.position = keySwitch.transform.position;
        Engine.Frame();
        Assert.True(Player.HasKey(1));
        Assert.Equal(0, exits);
        other.transform.position = Vector3.zero;
        Engine.Frame();
        Assert.Equal(1, exits);
    }

    [Fact]
    public void MenuAtTheLastLevelEnablesEveryButtonWithoutError()
    {
        // The save says level 2 is reached before the menu loads, so the Level2 button is expected
        // to be interactable.
        CSaveGame.Inst.level = 2;
        StringWriter errors = new StringWriter();
        // Error output is captured across the load and first frame, then restored before
        // asserting, so any text written to it fails the test.
        TextWriter console = System.Console.Error;
        System.Console.SetError(errors);
        Engine.Load("Menu");
        Engine.Frame();
        System.Console.SetError(console);
        Assert.Equal("", errors.ToString());
        Assert.True(Find<UnityEngine.UI.Button>("Level2").interactable);
    }

    [Fact]
    public void RailsBakeToEvenSpeedAndShortCurvesUseTheCurve()
    {
        Engine.Load("Level2");
        CNode first = Find<CNode>("Node0");
        CNode.Connection rail = first.GetConnection(0);
        // The first Level2 rail measures 8 units. Even-speed sampling at 0.25 gives x = 2, the raw
        // curve sample (third argument true) lands past 2.05, and 1 reaches x = 8.
        Assert.Equal(8, first.GetDistance(0), 3);
        AssertNear(new Vector3(2, 0, 0), first.GetPosition(rail, 0.25f), 0.01f);
        Assert.True(first.GetPosition(rail, 0.25f, true).x > 2.05f);
        AssertNear(new Vector3(8, 0, 0), first.GetPosition(rail, 1));

        // A node only 0.1 units away leaves no baked positions. Sampling at 0.5 is then expected
        // at x = 0.05, midway between 0 and 0.1.
        CNode near = new GameObject("Near", typeof(CNode)).GetComponent<CNode>();
        near.transform.position = new Vector3(0.1f, 0, 0);
        Engine.Set(first, ("m_Connections", new[] { new CNode.Connection { node = near } }));
        first.CreateLines();
        Assert.Empty(first.GetConnection(0).positions);
        AssertNear(new Vector3(0.05f, 0, 0), first.GetPosition(near, 0.5f), 0.001f);
    }

    [Fact]
    public void TrapFiresOnlyOnce()
    {
        Engine.Load("Level2");
        Engine.Frame();
        TrapEnemyController trap = Find<TrapEnemyController>("Trap");
        // The first trigger moves the trap to (4, 2, 0) within 60 frames. A second trigger must
        // leave it there.
        trap.OnTriggerBox();
        Engine.Run(60);
        AssertNear(new Vector3(4, 2, 0), trap.transform.position, 0.001f);
        trap.OnTriggerBox();
        Engine.Run(60);
        AssertNear(new Vector3(4, 2, 0), trap.transform.position, 0.001f);
    }

    [Fact]
    public void EnemyScriptsParseAnimatorChangesAndIgnoreMalformedOnes()
    {
        Animator animator = null;
        Engine.Build(() => animator = new GameObject("Scripted", typeof(ScriptedEnemy), typeof(Animator)).GetComponent<Animator>());
        // German culture writes decimals with a comma, so reading 2.5 here proves the parse
        // ignores the current culture. The culture is reset after the one frame that reads it.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        Engine.Frame();
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        Assert.Equal(2.5f, animator.GetFloat("speed"));
        // "seven" is not an int, so count stays 0, yet the same command's vector still moves the
        // object to x = 1.
        Engine.Frame();
        Assert.Equal(0, animator.GetInteger("count"));
        Assert.Equal(1, animator.transform.position.x);
        // The fourth word makes the bool change be ignored, so on stays false.
        Engine.Frame();
        Assert.False(animator.GetBool("on"));
        Engine.Frame();
        Assert.Equal(3, animator.GetInteger("count"));
    }

    [Fact]
    public void SpawnPoolReusesOnlyInactiveInstances()
    {
        Engine.Load("Level2");
        GameObject prefab = Get<GameObject>(Player, "m_DieParticles");
        // Two requests while the first is active yield two instances. Deactivating the first lets
        // the third request reuse it, and the prefab itself stays inactive.
        GameObject first = CFX_SpawnSystem.GetNextObject(prefab, true);
        GameObject second = CFX_SpawnSystem.GetNextObject(prefab, true);
        Assert.NotSame(first, second);
        Assert.True(first.activeSelf);
        Assert.NotNull(first.GetComponent<CFX_AutoDestructShuriken>());
        first.SetActive(false);
        Assert.Same(first, CFX_SpawnSystem.GetNextObject(prefab, true));
        Assert.False(prefab.activeSelf);
    }

    [Fact]
    public void CompositeEventPicksByWeightAndEmptyEventsPlayNothing()
    {
        AudioSource source = null;
        Engine.Build(() => source = new GameObject("Source", typeof(AudioSource)).GetComponent<AudioSource>());
        source.playOnAwake = false;
        CompositeAudioEvent mix = ScriptableObject.CreateInstance<CompositeAudioEvent>();
        // With weights 1 and 3, Heavy should win about 3/4 of 400 plays, or 300. The range 260 to
        // 340 allows for randomness.
        mix.Entries = new[] { Entry("Light", 1), Entry("Heavy", 3) };
        int heavy = 0;
        for (int i = 0; i < 400; i++)
        {
            mix.Play(source);
            heavy += source.clip.name == "Heavy" ? 1 : 0;
        }
        Assert.InRange(heavy, 260, 340);

        // A simple event with no clips and a composite with no entries must not start playback.
        source.Stop();
        ScriptableObject.CreateInstance<SimpleAudioEvent>().Play(source);
        ScriptableObject.CreateInstance<CompositeAudioEvent>().Play(source);
        Assert.False(source.isPlaying);
    }

    /// <summary>
    /// Wraps a one-clip simple event with a weight. The clip name tells which entry was picked, and
    /// 100 samples at 100 Hz last one second.
    /// </summary>
    static CompositeAudioEvent.CompositeEntry Entry(string clip, float weight)
    {
        SimpleAudioEvent simple = ScriptableObject.CreateInstance<SimpleAudioEvent>();
        simple.clips = new[] { AudioClip.Create(clip, 100, 1, 100, false) };
        return new CompositeAudioEvent.CompositeEntry { Event = simple, Weight = weight };
    }

    [Fact]
    public void FXPoolGrowsToItsMaximumThenReusesTheLowestPriority()
    {
        Engine.Load("AudioTest");
        Engine.Frame();
        AudioClip clip = AudioClip.Create("Loop", 100, 1, 100, false);
        AudioSource lowest = null;
        // Four looping sources fill the pool. The test treats priority 200 as the one to give up,
        // and a fifth request must reuse that source without growing the pool.
        foreach (int priority in new[] { 10, 200, 50, 100 })
        {
            AudioSource source = AudioManager.PlayFX(clip, true, priority);
            lowest = priority == 200 ? source : lowest;
        }
        Assert.Equal(4, AudioManager.Inst.fxSourceCount);
        Assert.Same(lowest, AudioManager.PlayFX(clip, true, 0));
        Assert.Equal(4, AudioManager.Inst.fxSourceCount);
    }

    [Fact]
    public void MusicDoesNotRestartTheSameClipAndStartsAtOnceWhenSilent()
    {
        Engine.Load("AudioTest");
        Engine.Frame();
        // 6000 samples at 100 Hz make a 60-second clip, so it is still playing across the frames
        // run here.
        AudioClip clip = AudioClip.Create("Theme", 6000, 1, 100, false);
        // Nothing is playing yet, so the 2-second fade is skipped and the volume is 1 at once.
        AudioManager.PlayMusic(clip, 2);
        AudioSource music = Playing().Single();
        Assert.Equal(1, music.volume);
        Engine.Run(30);
        float time = music.time;
        // Repeating the same clip, with or without a fade, keeps the same source, and its position
        // keeps advancing.
        AudioManager.PlayMusic(clip);
        AudioManager.PlayMusic(clip, 2);
        Engine.Frame();
        Assert.Same(music, Playing().Single());
        Assert.True(music.time > time);
    }

    [Fact]
    public void VolumesMapToDecibelsAndCustomListsStayInRange()
    {
        Engine.Load("AudioTest");
        Engine.Frame();
        AudioMixer mixer = AudioManager.Inst.audioMixer;
        float db;
        // A volume of 0 maps to -80 dB and a volume of 2 to 0 dB.
        AudioManager.SetMusicVol(0);
        mixer.GetFloat("musicVol", out db);
        Assert.Equal(-80, db);
        AudioManager.SetMusicVol(2);
        mixer.GetFloat("musicVol", out db);
        Assert.Equal(0, db);

        AudioMixerGroup[] groups = { new AudioMixerGroup(), new AudioMixerGroup() };
        // The second, shorter list must not replace the first, so the names stay a and b.
        AudioManager.Inst.SetCustomList(new[] { "a", "b" }, groups);
        AudioManager.Inst.SetCustomList(new[] { "c" }, groups);
        Assert.Equal(new[] { "a", "b" }, AudioManager.Inst.GetCustomVolumeNames());
        Assert.Same(groups[0], AudioManager.GetCustomGroup(0));
        // Indices 2 and -1 fall outside the two groups and give null. Setting index 2 must not
        // create a "c" parameter.
        Assert.Null(AudioManager.GetCustomGroup(2));
        Assert.Null(AudioManager.GetCustomGroup(-1));
        AudioManager.SetCustomVol(2, 0.5f);
        Assert.False(mixer.GetFloat("c", out db));
    }

    [Fact]
    public void VibrationWaitsOutItsDelayThenDecays()
    {
        Engine.JoystickNames = new[] { "Pad" };
        Engine.Load("Menu");
        Engine.Frame();
        CVibration right = CInputManager.Inst.GetJoystick(0).vibration.right;
        // The motor is set to intensity 1, decay 0.5 and delay 0.5. It holds 1 for the first 30
        // frames, is near 0.5 after 60 more and reaches 0 after 120 more, while the left motor
        // stays at 0.
        CInputControl.VibrateMotor(0, 1, new CVibration { intensity = 1, decay = 0.5f, delay = 0.5f });
        Engine.Run(30);
        Assert.Equal(1, right.intensity);
        Engine.Run(60);
        Assert.Equal(0.5f, right.intensity, 1);
        Engine.Run(120);
        Assert.Equal(0, right.intensity);
        Assert.Equal(0, CInputManager.Inst.GetJoystick(0).vibration.left.intensity);
    }
}

// The start: does the engine's part for the game's scripts on the Unity stand-in (stubs/UnityEngine).
// Usage: dotnet run --project example [-- SCENE], then commands on standard input.
using System;
using System.Globalization;
using System.Linq;
using GartaLio.ObmeLio;
using UnityEngine;
using Object = UnityEngine.Object;

CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scenes.Register();
Engine.Load(args.Length > 0 ? args[0] : "Menu");
for (string line; (line = Console.ReadLine()) != null;)
{
    string[] words = line.Trim().Split(' ');
    string rest = string.Join(" ", words.Skip(1));
    if (words[0] == "frames" && int.TryParse(rest, out int frames))
        Engine.Run(frames);
    else if (words[0] == "hold" && int.TryParse(rest, out frames))
    {
        Engine.KeyHeld = true;
        Engine.Run(frames);
        Engine.KeyHeld = false;
    }
    else if (words[0] == "click" && words.Length > 1)
    {
        if (!Engine.Click(rest))
            Console.WriteLine("no button " + rest);
    }
    else if (words[0] == "joysticks")
        Engine.JoystickNames = rest.Split(',');
    else if (words[0] == "input" && words.Length > 2 && float.TryParse(words[^1], out float value))
        Engine.Inputs[string.Join(" ", words[1..^1])] = value;
    else
    {
        Console.WriteLine("usage: frames N | hold N | click NAME | joysticks A,B,... | input NAME VALUE");
        continue;
    }
    Status();
}

static void Status()
{
    string line = $"frame {Engine.FrameCount} | {Engine.SceneName} | timeScale {Time.timeScale:0.00}";
    CPlayer player = Object.FindObjectOfType<CPlayer>();
    if (player)
        line += " | player " + player.transform.position;
    line += " | saved level " + CSaveGame.Inst.level;
    foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying))
        line += $" | {source.clip.name} vol {source.volume:0.00} pitch {source.pitch:0.00}";
    foreach (ParticleSystem particles in Object.FindObjectsOfType<ParticleSystem>().Where(p => p.isPlaying))
        line += " | particles " + particles.name;
    if (CInputManager.Inst)
    {
        string[] names = null;
        CInputManager.Inst.GetJoystickNames(ref names);
        line += " | joysticks " + string.Join(",", names);
        for (int i = 0; i < names.Length; i++)
        {
            CJoystick pad = CInputManager.Inst.GetJoystick(i);
            if (pad != null)
                line += $" | pad {i} map {pad.GetMap().name}";
            foreach (CJoystick.Axis axis in CEnumUtils.GetValues<CJoystick.Axis>())
            {
                float v = CInputControl.GetAxis(i, axis);
                string edge = CInputControl.GetButtonDown(i, axis) ? " down" : CInputControl.GetButtonUp(i, axis) ? " up" : "";
                if (v != 0 || edge != "")
                    line += $" | pad {i} {axis}={v:0.##}{edge}";
            }
        }
    }
    Console.WriteLine(line);
}

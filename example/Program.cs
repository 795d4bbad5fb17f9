/*
 * Drives the game from standard input, with no renderer or real devices. Each line is one command.
 * A command either advances whole frames through EngineLoop.Frame, queues input by action name,
 * edits or clicks a UI widget found by its object name, connects a simulated remote client, or
 * prints what is visible. Queued input and scheduled work are handled only inside Frame, so a
 * script interleaves actions with frames lines. The loop ends at end of input or once
 * Application.Quit has set isQuitting.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The start: registers the scenes, boots LoadGameTest with scene N and runs frames on typed commands.
public static class Program
{
    public static void Main(string[] args)
    {
        // Setting both makes float.Parse of hold values and the numbers in screen output use a dot
        // on any machine locale, for the current thread and for threads created later.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        var boot = new GameObject("LoadGameTest");
        boot.SetActive(false);
        // The object stays inactive while Scenes.Set works on the new component and is activated
        // only afterwards; with no argument the scene number is 0.
        Scenes.Set(boot.AddComponent<LoadGameTest>(), "number", args.Length > 0 ? int.Parse(args[0]) : 0);
        boot.SetActive(true);
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
            Run(line.Trim());
    }

    static T Find<T>(string name) where T : Component =>
        EngineLoop.All<T>().FirstOrDefault(c => c.name == name);

    // Unity logs an exception thrown by a UI handler and goes on.
    static void Handle(string line, Action handler)
    {
        // The command line is passed as the location, so an identical failure from the same
        // command is printed only once.
        try { handler(); }
        catch (Exception e) { EngineLoop.LogException(e, line); }
    }

    static void Run(string line)
    {
        // At most three parts: the command, one argument and the rest with its inner spaces kept,
        // so "type Search red box" types "red box".
        var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || parts[0].StartsWith("#")) return;
        string arg = parts.Length > 1 ? parts[1] : "", rest = parts.Length > 2 ? parts[2] : "";
        switch (parts[0])
        {
            case "frames":
                // "frames 60" advances one second of unscaled time and stops early if a frame
                // quits the application.
                for (int i = 0; i < int.Parse(arg) && !Application.isQuitting; i++) EngineLoop.Frame();
                break;
            // The press is queued and seen from the next frame's input step, so "press Jump" then
            // "frames 1" makes that frame report it as pressed this frame.
            case "press": InputAction.Press(arg); break;
            case "release": InputAction.Release(arg); break;
            case "hold":
                // "hold Move 0 1" sets Move to (0, 1); holding (0, 0) counts as a release.
                var xy = rest.Split(' ');
                InputAction.Hold(arg, new Vector2(float.Parse(xy[0]), float.Parse(xy[1])));
                break;
            case "type":
                var field = Find<TMP_InputField>(arg);
                // Setting text fires onValueChanged only when the value changes and never fires
                // onEndEdit, which the enter command does.
                if (field && field.IsInteractable()) Handle(line, () => field.text = rest);
                else Console.WriteLine("cannot type into " + arg);
                break;
            case "enter":
                var input = Find<TMP_InputField>(arg);
                if (input && input.IsInteractable()) Handle(line, () => input.onEndEdit.Invoke(input.text));
                else Console.WriteLine("cannot enter " + arg);
                break;
            case "click":
                var button = Find<Button>(arg);
                if (button && button.IsInteractable()) Handle(line, button.onClick.Invoke);
                else Console.WriteLine("cannot click " + arg);
                break;
            case "join":
                if (!NetworkManager.Singleton || !NetworkManager.Singleton.ConnectRemoteClient()) Console.WriteLine("no host to join");
                break;
            case "screen": Screen(); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    static bool Visible(Component c)
    {
        // An inactive object, or one scaled to zero on every axis, is hidden; a component under no
        // Canvas counts as visible.
        if (!c.gameObject.activeInHierarchy || c.transform.lossyScale == Vector3.zero) return false;
        var canvas = c.GetComponentInParent<Canvas>();
        return !canvas || canvas.enabled;
    }

    // The renderer's stand-in: what a player would see.
    static void Screen()
    {
        var cam = EngineLoop.All<Camera>().Where(c => c.enabled).OrderByDescending(c => c.depth).ThenByDescending(c => c.tag == "MainCamera").FirstOrDefault();
        Console.WriteLine(cam ? $"camera {cam.name} at {cam.transform.position} facing {cam.transform.eulerAngles} fov {cam.fieldOfView:F0}" : "camera none");
        // Texts at alpha 0.001 or below and empty texts are left out.
        foreach (var t in EngineLoop.All<TMP_Text>().Where(t => t.enabled && t.alpha > 0.001f && t.text != "" && Visible(t)))
            Console.WriteLine($"text {t.name}: {t.text}");
        foreach (var i in EngineLoop.All<Image>().Where(i => i.enabled && i.color.a > 0.001f && Visible(i)))
            Console.WriteLine($"image {i.name}: {i.color}");
        foreach (var s in EngineLoop.All<Slider>().Where(Visible))
            Console.WriteLine($"slider {s.name}: {s.value:F2}");
        foreach (var p in EngineLoop.All<ParticleSystem>().Where(p => p.isPlaying))
            Console.WriteLine($"particles {p.name}: {p.particleCount}");
        foreach (var a in EngineLoop.All<AudioSource>())
            foreach (var clip in a.sounding) Console.WriteLine($"sound {a.name}: {clip.name} at {a.volume:F2}");
        if (EventSystem.current && EventSystem.current.currentSelectedGameObject)
            Console.WriteLine("selected " + EventSystem.current.currentSelectedGameObject.name);
        Console.WriteLine($"lights {EngineLoop.All<Light>().Count(l => l.enabled)}");
        Console.WriteLine($"timeScale {Time.timeScale:F2}");
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

// Plays the game as a player does: the start (example/) in its own process, commands in, output out.
public static class Game
{
    /// <summary>
    /// The frames around the click let the menu come up before Host is clicked, and let the player
    /// spawn after it.
    /// </summary>
    public const string Host = "frames 2\nclick Host\nframes 2\n";
    /// <summary>
    /// The cutscene holds all input until skip is pressed, so everything scripted after Playing
    /// starts at the spawn with the cutscene gone.
    /// </summary>
    public const string Playing = Host + "frames 3\n" + "press skip\nframes 1\nrelease skip\nframes 40\n";

    // The one error the menu logs: SpeakerToggler reads the player's input before any player exists.
    public const string MenuError = "NullReferenceException: Object reference not set to an instance of an object. (SpeakerToggler.Update)\n";

    /// <summary>
    /// The action is held for exactly one frame, then `frames` frames pass before the next command.
    /// </summary>
    public static string Tap(string action, int frames = 1) => $"press {action}\nframes 1\nrelease {action}\nframes {frames}\n";

    // Holds `move` for some frames: 5 units a second, relative to where the player looks.
    public static string Walk(float x, float y, int frames) => $"hold move {x} {y}\nframes {frames}\nhold move 0 0\nframes 2\n";

    // Turns the head (and the body with it) right by the given degrees.
    public static string Turn(float degrees) => $"hold look {degrees} 0\nframes 12\nhold look 0 0\nframes 1\n";

    public static string Run(string script, int scene = 0)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        start.ArgumentList.Add(scene.ToString());
        // Standard input is closed before reading so the game sees the end of the script. The
        // whole output is read before WaitForExit, so a full pipe cannot leave both sides waiting.
        using var process = Process.Start(start);
        process.StandardInput.Write(script);
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    // Each `screen` printout, from its camera line to its time scale.
    public static string[] Screens(string output) =>
        ("\n" + output).Split("\ncamera ").Skip(1).Select(s => "camera " + s.Substring(0, s.IndexOf("timeScale") + 14)).ToArray();

    /// <summary>
    /// Only the printout taken after the whole script is kept.
    /// </summary>
    public static string Screen(string script, int scene = 0) => Screens(Run(script + "screen\n", scene)).Last();
}

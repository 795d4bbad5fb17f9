/*
 * Covers the steps before play: which scene the boot argument loads, hosting and connecting from
 * typed fields, quitting and the menu camera. Fields are filled with "type" and buttons pressed
 * with "click" in the script, and results are read from the log as well as from the dumps.
 */
using Xunit;
using static Game;

// Jobs 1 to 5: boot, the main menu, hosting, connecting and quitting.
public class StartTests
{
    [Fact]
    public void BootLoadsTheSceneGivenAsArgument()
    {
        // With no argument, the tutorial scene loads, and with 1 the server test scene loads.
        Assert.Contains("text Objective: Pick up the sword.", Screen("frames 2\n"));
        Assert.Contains("text Status: Connected: False", Screen("frames 2\n", 1));
    }

    [Fact]
    public void HostStartsFromTheFieldsAndSpawnsThePlayer()
    {
        var before = Screen("frames 2\n");
        Assert.DoesNotContain("HologramText", before);
        var output = Run("frames 2\ntype Port 7801\nclick Host\nframes 2\nscreen\n");
        Assert.Contains("Host listening on port 7801", output);
        var screen = Screens(output)[0];
        Assert.Contains("camera CinematicCamera", screen);
        Assert.Contains("text HologramText: Welcome", screen);
        Assert.Contains("slider HealthSlider: 1.00", screen);
        Assert.DoesNotContain("HostLabel", screen);
        // A port that does not parse logs a FormatException, and the menu stays up with its Host
        // label.
        var badPort = Run("frames 2\ntype Port 77x\nclick Host\nframes 2\nscreen\n");
        Assert.Contains("FormatException", badPort);
        Assert.Contains("text HostLabel: Host", Screens(badPort)[0]);
    }

    [Fact]
    public void ConnectUsesTheLowerCasedAddressOnce()
    {
        // The IP is typed in mixed case and logged in lower case. A second click one frame later
        // is refused.
        var output = Run("frames 2\ntype IP LocalHost\ntype Port 9001\nclick Connect\nframes 1\nclick Connect\n");
        Assert.Contains("Client connecting to localhost:9001", output);
        Assert.Contains("cannot click Connect", output);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        // Once MenuError is removed, the output is empty, so Quit leaves no screen dump after it.
        Assert.Equal("", Run("frames 2\nclick Quit\nframes 1\nscreen\n").Replace(Game.MenuError, ""));
    }

    [Fact]
    public void MenuCameraOrbitsAndShowsTheVersion()
    {
        var screens = Screens(Run("frames 2\nscreen\nframes 60\nscreen\n"));
        Assert.Contains("text GameVersion: Version 0.1", screens[0]);
        // The camera line changes over 60 frames, which shows the menu camera is moving.
        Assert.NotEqual(screens[0].Split('\n')[0], screens[1].Split('\n')[0]);
        Assert.StartsWith("camera MenuCamera", screens[1]);
    }
}

using Xunit;
using static Game;

// Jobs 6, 8, 21 to 24 and 28: the tutorial's cutscene, camera modes, chat, death and respawn, HUD, disco, time.
public class PlayerTests
{
    static string CameraLine(string screen) => screen.Split('\n')[0];

    [Fact]
    public void CutsceneHoldsInputUntilSkipped()
    {
        // Movement held during the cutscene does nothing. After the skip the player stands at
        // (200, 1.60, 330), and only then does walking move it.
        var screens = Screens(Run(Host + "frames 40\nhold move 0 1\nframes 30\nscreen\nhold move 0 0\n" + Tap("skip") + "screen\n" +
            "hold move 0 1\nframes 30\nscreen\n"));
        Assert.StartsWith("camera CinematicCamera", screens[0]);
        Assert.StartsWith("camera FirstPersonCamera at (200.00, 1.60, 330.00)", screens[1]);
        Assert.DoesNotContain("330.00)", CameraLine(screens[2]));
    }

    [Fact]
    public void CutsceneHeldAfterAWaitInTheMenuEndsOnSkip()
    {
        // 200 frames spent in the menu before hosting do not end the cutscene on their own.
        var screens = Screens(Run("frames 200\nclick Host\nframes 200\nscreen\n" + Tap("skip") + Walk(0, 1, 30) + "screen\n"));
        Assert.StartsWith("camera CinematicCamera", screens[0]);
        Assert.StartsWith("camera FirstPersonCamera", screens[1]);
        Assert.DoesNotContain("330.00)", CameraLine(screens[1]));
    }

    [Fact]
    public void CameraModeSwitchesBetweenFirstAndThirdPerson()
    {
        var screens = Screens(Run(Playing + Tap("changecameramode") + "screen\n" + Tap("changecameramode") + "screen\n"));
        Assert.StartsWith("camera ThirdPersonCamera", screens[0]);
        Assert.StartsWith("camera FirstPersonCamera", screens[1]);
    }

    [Fact]
    public void ChatAddsMessagesWhileOpenAndStopsMovement()
    {
        // The second enter adds no message. While chat is open, held movement leaves the player at
        // the spawn, and closing chat hides the messages.
        var screens = Screens(Run(Playing + Tap("chat", 10) + "type ChatInput hello\nenter ChatInput\nenter ChatInput\n" +
            "hold move 0 1\nframes 30\nscreen\n" + Tap("chat", 10) + "screen\n"));
        Assert.Contains("text ChatMessage(Clone): hello", screens[0]);
        Assert.Equal(2, screens[0].Split("ChatMessage(Clone)").Length);
        Assert.Contains("at (200.00, 1.60, 330.00)", CameraLine(screens[0]));
        Assert.DoesNotContain("hello", screens[1]);
        // Closed, the chat field takes no text.
        Assert.Contains("cannot type into ChatInput", Run(Playing + "type ChatInput hi\n"));
    }

    [Fact]
    public void DeathShowsTheDeathScreenThenRespawnReloadsTheGame()
    {
        // 10 frames after dying, time runs at a tenth of its speed. 240 frames later it has
        // stopped and the death screen is full. Respawning returns to the menu at normal speed.
        var screens = Screens(Run(Playing + Tap("chat") + Tap("debug.die", 10) + "screen\nframes 240\nscreen\nclick RespawnButton\nframes 2\nscreen\n"));
        Assert.Contains("text DeathTitle: You died", screens[0]);
        Assert.Contains("timeScale 0.10", screens[0]);
        Assert.Contains("text DeathXP: You earned 0 XP", screens[1]);
        Assert.Contains("text RespawnButtonLabel: Respawn", screens[1]);
        Assert.Contains("slider HealthSlider: 0.00", screens[1]);
        Assert.Contains("image DamageIndicator: RGBA(1.000, 0.000, 0.000, 1.000)", screens[1]);
        Assert.Contains("timeScale 0.00", screens[1]);
        Assert.StartsWith("camera MenuCamera", screens[2]);
        Assert.Contains("timeScale 1.00", screens[2]);
    }

    [Fact]
    public void RespawnButtonWaitsForTheDeathScreen()
    {
        // The respawn button cannot be clicked 10 frames after death. debug.respawn reaches the
        // menu at once.
        Assert.Contains("cannot click RespawnButton", Run(Playing + Tap("debug.die", 10) + "click RespawnButton\n"));
        Assert.StartsWith("camera MenuCamera", Screen(Playing + Tap("debug.respawn", 2)));
    }

    [Fact]
    public void FpsCounterShowsTheFrameRate()
    {
        var screen = Screen(Playing + "frames 70\n");
        Assert.Contains("text FPS: 61", screen);
        Assert.Contains("text Objective: Pick up the sword.", screen);
    }

    [Fact]
    public void DiscoSpeakerTogglesLightsAndParticles()
    {
        var screens = Screens(Run(Playing + Tap("debug.disco", 30) + "screen\n" + Tap("debug.disco") + "screen\n"));
        Assert.Contains("lights 100", screens[0]);
        Assert.Matches("particles SpeakerParticles: [1-9]", screens[0]);
        Assert.Contains("lights 0", screens[1]);
    }
}

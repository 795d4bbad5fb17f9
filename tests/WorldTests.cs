/*
 * Checks the world around the player through scripted runs: movement and looking, the pause menu,
 * trees, rocks and the barrel, the enemy, NPCs, blood and the ragdoll. Swings, ToNpc and Count are
 * shared helpers for building scripts and for counting lines in a dump.
 */
using Xunit;
using static Game;

// Jobs 7, 9, 16 to 20 and 25: moving, the pause menu, entities, trees and rocks, the barrel, the enemy, NPCs, the ragdoll.
public class WorldTests
{
    /// <summary>
    /// Builds count sword swings, each one a click tap followed by a 20-frame wait, so Swings(7)
    /// gives seven of them in a row.
    /// </summary>
    static string Swings(int count)
    {
        var swings = "";
        for (int i = 0; i < count; i++) swings += Tap("click", 20);
        return swings;
    }

    [Fact]
    public void PlayerMovesWhereItLooksAndJumpsFromTheGround()
    {
        // After a 90-degree turn and 30 frames forward, a large downward look clamps the pitch.
        // The jump is then checked 10 frames in.
        var screens = Screens(Run(Playing + Turn(90) + Walk(0, 1, 30) + "screen\nhold look 0 -1000\nframes 5\nhold look 0 0\nscreen\n" +
            Tap("jump", 4) + "frames 6\nscreen\n"));
        // A second jump 5 frames after the first, while airborne, must leave the camera exactly
        // where the single jump put it.
        var doubleJump = Screen(Playing + Turn(90) + Walk(0, 1, 30) + "hold look 0 -1000\nframes 5\nhold look 0 0\n" + Tap("jump", 4) + Tap("jump", 5));
        Assert.Matches(@"^camera FirstPersonCamera at \(202.50, 1.6\d, 330.00\) facing \(-?0.00, 90.00, 0.00\)", screens[0]);
        // The pitch is clamped to 90, allowing 89.9x for rounding.
        Assert.Matches(@"facing \((89\.9\d|90\.00), 90\.00", screens[1]);
        Assert.DoesNotContain(", 1.60, ", screens[2].Split('\n')[0]);
        Assert.Equal(screens[2].Split('\n')[0], doubleJump.Split('\n')[0]);
    }

    [Fact]
    public void PauseMenuIsPointedAtAndClicked()
    {
        // Looking down by 48 over 10 frames moves the selection from Resume to Options. After
        // looking back up, pause and click are tapped, and the last dump shows the menu closed
        // with time running again.
        var screens = Screens(Run(Playing + "frames 20\n" + Tap("pause", 70) + "screen\nhold look 0 -48\nframes 10\nhold look 0 0\nframes 1\nscreen\n" +
            "hold look 0 48\nframes 10\nhold look 0 0\n" + Tap("pause", 1) + Tap("click", 70) + "screen\n"));
        Assert.Contains("text ResumeLabel: Resume", screens[0]);
        Assert.Contains("selected Resume", screens[0]);
        Assert.Contains("timeScale 0.00", screens[0]);
        Assert.Contains("selected Options", screens[1]);
        Assert.DoesNotContain("ResumeLabel", screens[2]);
        Assert.DoesNotContain("selected", screens[2]);
        Assert.Contains("timeScale 1.00", screens[2]);
        // Paused in third person, the menu is looked at in first person; resumed, third person comes back.
        var third = Screens(Run(Playing + Tap("changecameramode", 20) + Tap("pause", 70) + "screen\n" + Tap("pause", 70) + "screen\n"));
        Assert.StartsWith("camera FirstPersonCamera", third[0]);
        Assert.Contains("selected Resume", third[0]);
        Assert.StartsWith("camera ThirdPersonCamera", third[1]);
        // Turned past a full circle, pausing keeps the view where it was, on the menu.
        var turned = Screen(Playing + Turn(400) + "frames 30\n" + Tap("pause", 70));
        // A turn of 400 degrees is 360 plus 40, so the yaw reads 40.00.
        Assert.Contains("facing (-0.00, 40.00, 0.00)", turned);
        Assert.Contains("selected Resume", turned);
    }

    [Fact]
    public void PauseNeedsGroundAndASecondBetweenActions()
    {
        // A pause pressed mid-jump is ignored. A second pause 10 frames after the first is also
        // ignored, so the menu stays open.
        Assert.Contains("timeScale 1.00", Screen(Playing + "frames 20\n" + Tap("jump", 5) + Tap("pause", 70)));
        Assert.Contains("text ResumeLabel: Resume", Screen(Playing + "frames 20\n" + Tap("pause", 10) + Tap("pause", 70)));
    }

    [Fact]
    public void TreeFallsForXpAndTheNotificationGoes()
    {
        // Seven swings fell the tree. After 300 more frames, the notification and the tree's sound
        // are both gone.
        var screens = Screens(Run(Playing + Tap("pickup", 20) + Walk(0, 1, 170) + Swings(7) + "screen\nframes 300\nscreen\n"));
        Assert.Contains("text NotificationTitle: +100 XP", screens[0]);
        Assert.Contains("text NotificationSubtitle: talaste un árbol", screens[0]);
        Assert.Contains("text XPText: 100 XP", screens[0]);
        Assert.DoesNotContain("sound Tree", screens[1]);
        Assert.DoesNotContain("Notification", screens[1]);
    }

    [Fact]
    public void RockGivesFiftyXp()
    {
        // The same angle as Hurt, but negative, leads to the rock, which drops a Pebble.
        var screen = Screen(Playing + Tap("pickup", 20) + Turn(-38.66f) + Walk(0, 1, 130) + Swings(7));
        Assert.Contains("text NotificationSubtitle: picaste una piedra", screen);
        Assert.Contains("text Title: Pebble", screen);
        Assert.Contains("text XPText: 50 XP", screen);
    }

    [Fact]
    public void BarrelIsHurtByWhatHitsItAndExplodesOnDeath()
    {
        // The gun is carried 48 frames toward the barrel and thrown, and its hit sounds metal.
        // Firing 60 frames in auto instead blows the barrel up.
        var thrown = Screen(Playing + Walk(1, 0, 90) + Tap("pickup", 10) + Walk(0, 1, 48) + Tap("drop", 60));
        Assert.Contains("sound ExplosiveBarrel: metal", thrown);
        var shot = Screen(Playing + Walk(1, 0, 90) + Tap("pickup", 10) + Tap("changemode") + "press click\nframes 60\nrelease click\nframes 1\n");
        Assert.Contains("sound Explosion(Clone): explosion", shot);
        Assert.Contains("timeScale 0.1", shot);
    }

    [Fact]
    public void EnemyComesShootsAndDiesForXp()
    {
        // Taking and dropping the tutorial sword starts the fight. The player then fetches the gun
        // and waits 500 frames, in which the enemy's shots bring health to 0.80.
        var armed = Playing + Tap("pickup") + Tap("drop", 20) + Walk(1, 0, 90) + Tap("pickup") + "frames 500\n";
        var screens = Screens(Run(armed + "screen\n" + Turn(-170) + "press aim\n" + Tap("changemode") + "press click\nframes 90\nrelease click\nframes 60\nscreen\n"));
        Assert.Contains("slider HealthSlider: 0.80", screens[0]);
        Assert.Contains("text NotificationSubtitle: mataste un bichito", screens[1]);
        Assert.Contains("text XPText: 100 XP", screens[1]);
    }

    // With the sword, next to the NPC that CharacterManager spawns first.
    static readonly string ToNpc = Playing + Tap("pickup", 20) + Turn(-33.7f) + Walk(0, 1, 186);

    /// <summary>
    /// Split yields one more piece than there are matches, hence the minus one.
    /// </summary>
    static int Count(string screen, string line) => screen.Split(line).Length - 1;

    [Fact]
    public void HitNpcFightsBack()
    {
        // The NPC's role label shows only once the player is beside it. Health drops from 1.00
        // only after the NPC is struck.
        var screens = Screens(Run(Playing + "screen\n" + ToNpc + "screen\n" + Tap("click", 120) + "screen\n"));
        Assert.DoesNotMatch("text Text: (Swordsman|Gunner)", screens[0]);
        Assert.Matches("text Text: (Swordsman|Gunner)", screens[1]);
        Assert.Contains("slider HealthSlider: 1.00", screens[1]);
        Assert.DoesNotContain("slider HealthSlider: 1.00", screens[2]);
    }

    [Fact]
    public void BloodStopsWhenItsEntityDies()
    {
        // Paused, nothing hits any more: dying stops the first blood of the player.
        var screens = Screens(Run(ToNpc + Tap("click", 20) + Tap("pause", 70) + "screen\n" + Tap("debug.die", 5) + "screen\n"));
        Assert.Contains("text DeathTitle: You died", screens[1]);
        // After death, exactly one blood emitter fewer remains.
        Assert.Equal(Count(screens[0], "particles Blood(Clone)") - 1, Count(screens[1], "particles Blood(Clone)"));
    }

    [Fact]
    public void TreeHealsOverTimeAndHidesItsHealthbar()
    {
        var screens = Screens(Run(Playing + Tap("pickup", 20) + Walk(0, 1, 170) + Tap("click", 30) + "screen\nframes 330\nscreen\n"));
        // One hit shows a single health bar fill, and after 330 frames of healing it is hidden.
        Assert.Equal(1, Count(screens[0], "image Fill"));
        Assert.Equal(0, Count(screens[1], "image Fill"));
    }

    [Fact]
    public void RagdollTogglesAndSoundsItsImpacts()
    {
        // Resting on the ground sounds nothing more; off and on again, the legs leave the ground and land anew.
        var output = Run(Playing + "click RagdollToggle\nframes 30\nscreen\nframes 60\nscreen\nclick RagdollToggle\nframes 60\nscreen\n" +
            "click RagdollToggle\nframes 5\nscreen\n");
        var screens = Screens(output);
        // The log names the limb and the surface of each impact.
        Assert.Contains("Impact: Legs - Ground", output);
        Assert.Contains("sound RagdollSound: impact", screens[0]);
        Assert.DoesNotContain("sound RagdollSound", screens[1]);
        Assert.DoesNotContain("sound RagdollSound", screens[2]);
        Assert.Contains("sound RagdollSound: impact", screens[3]);
    }
}

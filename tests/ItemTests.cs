/*
 * Each test drives the game with a text script of held and pressed inputs, frame counts and
 * "screen" marks, runs it through Game's Run and checks the dumps that Screens splits out, where
 * screens[i] is the i-th mark in script order. Most scripts start from Playing and chain Tap, Turn
 * and Walk, so one route reaches an item or target, and later steps act on it. Hurt is shared by
 * the apple and health point tests and leaves the player at 9 health.
 */
using Xunit;
using static Game;

// Jobs 6, 10 to 15: picking up and dropping, the gun, the sword, the grenade, the apple and the health point.
public class ItemTests
{
    /// <summary>
    /// Walks right for 90 frames and stops for 2 frames so the player is still before pickup is
    /// pressed. Pickup is held for one frame and then 30 frames pass, so the gun is in hand before
    /// the test's own steps.
    /// </summary>
    const string ToGun = Playing + "hold move 1 0\nframes 90\nhold move 0 0\nframes 2\npress pickup\nframes 1\nrelease pickup\nframes 30\n";
    /// <summary>
    /// Same route as ToGun, mirrored by the -1 move, so it ends holding the grenade instead.
    /// </summary>
    const string ToGrenade = Playing + "hold move -1 0\nframes 90\nhold move 0 0\nframes 2\npress pickup\nframes 1\nrelease pickup\nframes 30\n";

    // With the sword, beside the explosive barrel, three swings blow it up: the player is thrown back to (205.83, 337.29) at 9 health.
    static readonly string Hurt = Playing + Tap("pickup", 20) + Turn(38.66f) + Walk(0, 1, 130) +
        Tap("click", 20) + Tap("click", 20) + Tap("click", 200) + Tap("drop", 60);

    [Fact]
    public void PickingUpTheTutorialSwordStartsTheFight()
    {
        // The first mark comes before any pickup, and the second comes right after the sword is
        // taken.
        var screens = Screens(Run(Playing + "screen\n" + Tap("pickup") + "screen\n"));
        Assert.Contains("particles TutorialParticles", screens[0]);
        Assert.DoesNotContain("particles TutorialParticles", screens[1]);
        Assert.Contains("text Objective: Kill the enemy.", screens[1]);
        Assert.Contains("sound Player(Clone): grab", screens[1]);
    }

    [Fact]
    public void PickUpFillsTheHandAndDropThrowsTheItem()
    {
        // The sword is taken first and then the walk reaches the gun, so the second pickup finds
        // the hand already full.
        var full = Screen(Playing + Tap("pickup", 20) + Walk(1, 0, 90) + Tap("pickup"));
        Assert.Contains("text HitText(Clone): Your inventory is full!", full);
        // Title: Sword shows only while the sword lies in the world, so it appears only after the
        // drop throws it.
        var screens = Screens(Run(Playing + Tap("pickup", 60) + "screen\n" + Tap("drop", 20) + "screen\n"));
        Assert.DoesNotContain("text Title: Sword", screens[0]);
        Assert.Contains("text Title: Sword", screens[1]);
        Assert.Contains("sound Player(Clone): throw", screens[1]);
    }

    [Fact]
    public void ItemThatIsNotGrabbedGoesToTheInventory()
    {
        // A diagonal walk of 136 frames reaches a coin, which goes straight to the inventory
        // instead of the hand.
        var screen = Screen(Playing + Walk(1, -1, 136) + Tap("pickup"));
        Assert.Contains("text HitText(Clone): +1 Coin", screen);
    }

    [Fact]
    public void GunFiresAtWhatItAimsAt()
    {
        // screens[0] is taken right after the pickup. screens[1] follows one aimed click 3 frames
        // later. screens[2] comes 57 frames after that, when the hit text and the shell sound
        // appear, and screens[3] comes 60 more frames later with aim still held.
        var screens = Screens(Run(ToGun + "screen\n" + Turn(-28) + "press aim\n" + Tap("click", 3) + "screen\nframes 57\nscreen\nframes 60\nscreen\n"));
        Assert.Contains("text AmmoText: 30/30", screens[0]);
        Assert.Contains("text mode: semi", screens[0]);
        Assert.Contains("text AmmoText: 29/30", screens[1]);
        Assert.Contains("sound Gun: fire", screens[1]);
        Assert.Contains("lights 1", screens[1]);
        // Accepts a hit of 5 to 15 followed by the end of the line, so 16 or 4 would fail.
        Assert.Matches(@"text HitText\(Clone\): ([5-9]|1[0-5])\n", screens[2]);
        Assert.Contains("sound Cartridge(Clone): shell", screens[2]);
        Assert.Contains("fov 50", screens[3]);
    }

    [Fact]
    public void GunModesEmptyTriggerAndReload()
    {
        // Changemode goes from semi to auto, and holding click for 200 frames spends all 30
        // rounds. A click on the empty gun only sounds the trigger, and reload refills it. A
        // second changemode gives burst, where 60 held frames spend only 3 rounds: 30 to 27.
        var screens = Screens(Run(ToGun + Turn(-90) + Tap("changemode") + "screen\npress click\nframes 200\nrelease click\nframes 1\nscreen\n" +
            Tap("click") + "screen\n" + Tap("reload", 70) + "screen\n" + Tap("changemode") + "press click\nframes 60\nrelease click\nframes 1\nscreen\n"));
        Assert.Contains("text mode: auto", screens[0]);
        Assert.Contains("text AmmoText: 0/30", screens[1]);
        Assert.Contains("sound Gun: trigger", screens[2]);
        Assert.Contains("text AmmoText: 30/30", screens[3]);
        Assert.Contains("text mode: burst", screens[4]);
        Assert.Contains("text AmmoText: 27/30", screens[4]);
    }

    [Fact]
    public void SwordHitsOncePerCooldown()
    {
        var toTree = Playing + Tap("pickup", 20) + Walk(0, 1, 170);
        // Two clicks 2 frames apart, then one 20 frames later, all fall in one cooldown. Split
        // giving 2 pieces means exactly one hit text, both before and after the 60-frame wait.
        var screens = Screens(Run(toTree + Tap("click", 2) + Tap("click", 20) + "screen\nframes 60\n" + Tap("click", 20) + "screen\n"));
        Assert.Equal(2, screens[0].Split("text HitText(Clone)").Length);
        Assert.Equal(2, screens[1].Split("text HitText(Clone)").Length);
        Assert.Contains("sound Tree: wood", screens[1]);
    }

    [Fact]
    public void GrenadeExplodesThreeSecondsAfterTheThrow()
    {
        // The player follows the grenade to 3 or 4 units from where it lands: the blast hurts and lifts it.
        var screens = Screens(Run(ToGrenade + "press click\nframes 1\nrelease click\n" + Walk(0, 1, 30) + "frames 138\nscreen\nframes 15\nscreen\n"));
        // screens[0] comes before the blast and screens[1] comes 15 frames later.
        Assert.DoesNotContain("explosion", screens[0]);
        Assert.Contains("sound Explosion(Clone): explosion", screens[1]);
        Assert.Contains("sound Rock: stone", screens[1]);
        Assert.Contains("timeScale 0.10", screens[1]);
        // The first dump line is the camera, and a height of 1.60 means standing on the ground.
        // Losing it after the blast shows the player was lifted.
        Assert.Contains(", 1.60, ", screens[0].Split('\n')[0]);
        Assert.DoesNotContain(", 1.60, ", screens[1].Split('\n')[0]);
        Assert.DoesNotContain("slider HealthSlider: 1.00", screens[1]);
    }

    [Fact]
    public void AppleHealsItsHolderTwice()
    {
        // Starting at 0.09, each click eats once for +0.20, giving 0.29 and then 0.49. The later
        // pickup gets no full-inventory text, so the apple is gone after two bites.
        var screens = Screens(Run(Hurt + "screen\n" + Tap("pickup", 10) + Tap("click", 10) + "screen\n" + Tap("click", 10) + Tap("pickup", 10) + "screen\n"));
        Assert.Contains("slider HealthSlider: 0.09", screens[0]);
        Assert.Contains("slider HealthSlider: 0.29", screens[1]);
        Assert.Contains("sound Apple: eat", screens[1]);
        Assert.Contains("slider HealthSlider: 0.49", screens[2]);
        Assert.DoesNotContain("inventory is full", screens[2]);
    }

    [Fact]
    public void HealthPointHealsThePlayerOnce()
    {
        // Turning back by the same 38.66 degrees and walking 64 frames from the barrel reaches the
        // health point.
        var screen = Screen(Hurt + Turn(-38.66f) + Walk(0.97f, -0.242f, 64) + "frames 10\n");
        // Accepts +25 up to +50 health, from the 25 to 29 group, the 30 to 49 group or exactly 50.
        Assert.Matches(@"text HitText\(Clone\): \+(2[5-9]|[34][0-9]|50) health", screen);
        Assert.DoesNotContain("slider HealthSlider: 0.09", screen);
    }
}

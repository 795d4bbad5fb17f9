/*
 * Runs network scripts, most of them passing 1 as the scene argument, which boots the UDP server
 * test scene instead of the game. The checks cover messages sent over UDP, the flags a hosted
 * player reports and how a joined copy shows up on the host.
 */
using Xunit;
using static Game;

// Jobs 26 and 27: the UDP server test, and network players on the host.
public class NetworkTests
{
    [Fact]
    public void ServerTestSendsAndReceivesOverUdp()
    {
        // The first Send happens before ServerConnect, so it logs the not-connected error. The
        // next Send echoes the typed message back into Received.
        var output = Run("frames 2\ntype ServerPort 47311\nclick Send\nclick ServerConnect\nframes 2\nscreen\n" +
            "type Message hi there\nclick Send\nframes 5\nscreen\nclick Disconnect\nframes 2\nscreen\n", 1);
        Assert.Contains("Client is not connected!", output);
        var screens = Screens(output);
        Assert.Contains("text Status: Connected: True", screens[0]);
        Assert.Contains("text Received: hi there", screens[1]);
        Assert.Contains("text Status: Connected: False", screens[2]);
    }

    [Fact]
    public void SimplePlayerIsLocalAndMoves()
    {
        var screens = Screens(Run(Host + "screen\nhold move 0 1\nframes 30\njoin\nframes 2\nscreen\n", 1));
        // The only player on a fresh host reports every ownership flag as true.
        Assert.Contains("text DebugText: Local Player: True\nHost: True\nOwned by Server: True\nOwner: True\nServer: True", screens[0]);
        Assert.DoesNotContain("text ConnectLabel", screens[0]);
        // Holding move for 30 frames carries the camera to z 5.33.
        Assert.StartsWith("camera Camera at (0.00, 1.60, 5.33)", screens[1]);
        // Two pieces from Split means exactly one DebugText after the join.
        Assert.Equal(2, screens[1].Split("DebugText").Length);
    }

    [Fact]
    public void JoiningPlayerIsARemoteCopy()
    {
        // The camera stays on the local first-person view while a second health slider appears for
        // the joined copy.
        var screens = Screens(Run(Playing + "join\nframes 2\nscreen\n"));
        Assert.StartsWith("camera FirstPersonCamera", screens[0]);
        Assert.Equal(2, screens[0].Split("slider HealthSlider").Length);
        // A join with nothing hosted only logs an error.
        Assert.Contains("no host to join", Run("frames 2\njoin\n"));
    }
}

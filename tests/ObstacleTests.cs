/*
 * Checks each obstacle prefab's behaviour in a round. Each test empties the blocks with
 * Round.Empty, places one pool prefab by id, usually with Round.Spectate so nothing collides with
 * Tom, and advances time with Play.Run waits. Results are read from the screen text or from the
 * object's transform, collider and parent. A parent named ObjectPool shows an object was recycled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 5: each obstacle's own behaviour in a round (crashes into them are the flight tests').</summary>
public class ObstacleTests
{
    /// <summary>
    /// Unity reports the z Euler angle in degrees from 0 to 360.
    /// </summary>
    static float Angle(GameObject obj)
    {
        return obj.transform.eulerAngles.z;
    }

    [Theory]
    [InlineData(9, 10, 0)]
    [InlineData(10, 20, 200)]
    public void AFloatingAstroidCostsFuelShakesAndShrinksAway(int id, int fuelCost, int shake)
    {
        Round.Empty();
        Vector3 tom = Round.Tom.position;
        // Placed 60 above Tom so that it reaches him within 0.3 s.
        GameObject astroid = Round.PlaceAt(id, tom.x, tom.y + 60);
        string hit = Play.Run("wait 0.3");
        Assert.Contains("loose: " + astroid.name, hit);
        // A one-point range allows fuel to drain during the wait. For a cost of 10, fuel must read
        // 89 or 90.
        Assert.InRange(Round.Fuel(hit), 99 - fuelCost, 100 - fuelCost);
        Assert.InRange(Round.Tom.position.y, tom.y - shake - 5, tom.y - shake + 5);
        // The camera rests at (0, 0, -10). It has moved off that spot only when the astroid
        // shakes.
        Assert.Equal(shake != 0, Camera.main.transform.position != new Vector3(0, 0, -10));
        // By 0.4 s later the astroid has shrunk away, is inactive and is back in the pool.
        Assert.DoesNotContain(astroid.name, Play.Run("wait 0.4"));
        Assert.False(astroid.activeSelf);
        Assert.Equal("ObjectPool", astroid.transform.parent.name);
    }

    [Theory]
    [InlineData(11)]
    [InlineData(12)]
    [InlineData(13)]
    [InlineData(14)]
    [InlineData(15)]
    public void FlyersLaunchWhenTheirBlockComesOnScreenAndRecycleOffScreen(int id)
    {
        Round.Empty();
        Round.Spectate();
        // Column 8, row 1 of the second-lowest block starts above the screen.
        GameObject flyer = Round.Place(id, 8, 1, 1);
        string waiting = Play.Run("wait 1.5");
        // After 1.5 s the flyer is on screen but not launched. 0.5 s later it is loose, and 3.5 s
        // after that it has left and been recycled.
        Assert.Contains("[" + flyer.name + "]", waiting);
        Assert.DoesNotContain("loose:", waiting);
        Assert.Contains("loose: " + flyer.name, Play.Run("wait 0.5"));
        Assert.DoesNotContain("loose:", Play.Run("wait 3.5"));
        Assert.Equal("ObjectPool", flyer.transform.parent.name);
    }

    [Fact]
    public void ASpaceshipWaitsHiddenThenComesInFromBeyondTheSide()
    {
        Round.Empty();
        Round.Spectate();
        // Id 14 is the spaceship, placed where the flyers are.
        SpriteRenderer ship = Round.Place(14, 8, 1, 1).GetComponent<SpriteRenderer>();
        Play.Run("wait 1.7");
        Assert.False(ship.enabled);
        // Polls every 0.02 s until the sprite turns on, so its first shown position can be read.
        while (!ship.enabled)
        {
            Play.Run("wait 0.02");
        }
        // It appears from beyond the side, between x 880 and 920.
        Assert.InRange(ship.transform.position.x, 880, 920);
    }

    /// <summary>Astroids, planets and rotating lasers turn 50 degrees a second; fixed lasers stay put.</summary>
    [Theory]
    [InlineData(7, 50)]
    [InlineData(9, 50)]
    [InlineData(18, 50)]
    [InlineData(19, 50)]
    [InlineData(22, 50)]
    [InlineData(20, 0)]
    public void SpinnersTurnFiftyDegreesASecond(int id, float turn)
    {
        Round.Empty();
        Round.Spectate();
        // Placed low in the second block, row 9 at mid column, so it is seen spinning.
        GameObject spinner = Round.Place(id, 4.5f, 9, 1);
        Play.Run("wait 0.1");
        float before = Angle(spinner);
        Play.Run("wait 1");
        // Wraps the change into [-180, 180) before taking its size. For a turn from 350 to 40, the
        // change is -310, then -310 % 360 = -310, +540 = 230, % 360 = 230, and -180 gives 50.
        Assert.InRange(Mathf.Abs(((Angle(spinner) - before) % 360 + 540) % 360 - 180), turn - 2, turn + 2);
    }

    [Theory]
    [InlineData(20, 0)]
    [InlineData(23, 315)]
    [InlineData(24, 45)]
    [InlineData(25, 90)]
    public void LasersLieAsTheirOrientationSays(int id, float angle)
    {
        Round.Empty();
        GameObject lazer = Round.Place(id, 4.5f, 9, 1);
        Play.Run("wait 0.1");
        // A laser keeps the angle of its kind: 0, 315, 45 or 90 degrees.
        Assert.InRange(Angle(lazer), angle - 0.1f, angle + 0.1f);
    }

    /// <summary>Each astroid shape has its own collider: only the one numbered in the sprite's name is on.</summary>
    [Theory]
    [InlineData(7)]
    [InlineData(8)]
    [InlineData(16)]
    [InlineData(17)]
    public void OnlyTheColliderOfTheAstroidsShapeIsOn(int id)
    {
        Round.Empty();
        Round.Spectate();
        GameObject astroid = Round.Place(id, 4.5f, 9, 1);
        Play.Run("wait 0.1");
        string sprite = astroid.GetComponent<SpriteRenderer>().sprite.name;
        PolygonCollider2D[] shapes = astroid.GetComponents<PolygonCollider2D>();
        // The last character of the sprite name is a number n, and only collider n - 1 is enabled.
        // A sprite ending in 2 leaves just collider 1 on.
        Assert.Equal(new[] { int.Parse(sprite.Substring(sprite.Length - 1)) - 1 }, Enumerable.Range(0, shapes.Length).Where(i => shapes[i].enabled));
    }

    [Theory]
    [InlineData(0, "Mikous")]
    [InlineData(16, "TuzzBeer")]
    public void AWideAstroidSometimesCarriesTheSuitsExtra(int suit, string extra)
    {
        Round.Empty(suit);
        // One hundred wide astroids are spawned far above play at y 6000, so chance decides how
        // many carry the extra.
        List<GameObject> astroids = Enumerable.Range(0, 100).Select(i => Round.Spawn(8, 0, 6000)).ToList();
        Play.Run("wait 0.05");
        // Collects the active sprites other than the astroid itself. Each must be the suit's
        // extra.
        List<string> shown = astroids.SelectMany(a => a.GetComponentsInChildren<SpriteRenderer>()).Where(r => r.gameObject.activeInHierarchy && r.name != "Wide_Static_Astroid(Clone)").Select(r => r.name).ToList();
        Assert.NotEmpty(shown);
        Assert.All(shown, name => Assert.Equal(extra, name));
        // At least 1 and at most 40 of 100 carry it, so the extra is shown sometimes but not
        // always.
        Assert.InRange(shown.Count, 1, 40);
    }

    [Fact]
    public void AMovingAstroidSlidesSidewaysAndComesBackOnTheOtherSide()
    {
        Round.Empty();
        Round.Spectate();
        GameObject astroid = Round.Place(16, 4.5f, 9);
        Play.Run("wait 0.1");
        float start = astroid.transform.position.x;
        Play.Run("wait 0.5");
        float step = astroid.transform.position.x - start;
        // In 0.5 s it slides 185 to 205 units one way.
        Assert.InRange(Mathf.Abs(step), 185, 205);
        Play.Run("wait 2");
        // Two seconds later it is on the side of x = 0 opposite to the way it was moving, so it
        // wrapped round.
        Assert.True(Mathf.Sign(astroid.transform.position.x) == -Mathf.Sign(step));
    }

    [Fact]
    public void APlanetsLurePullsTomTowardIt()
    {
        Round.Empty();
        Vector3 tom = Round.Tom.position;
        // The planet is 330 units left of Tom, level with him.
        Round.Spawn(19, tom.x - 330, tom.y);
        Play.Run("wait 0.3");
        // In 0.3 s Tom is drawn 30 to 100 units left, with his height unchanged.
        Assert.InRange(Round.Tom.position.x, tom.x - 100, tom.x - 30);
        Assert.InRange(Round.Tom.position.y, tom.y - 5, tom.y + 5);
    }

    /// <summary>
    /// An on/off laser's collider is on from the end of its TURN clip until just into its TURNOFF
    /// clip, then it waits 2 s (a quick laser 3 s) before it turns on again.
    /// </summary>
    [Theory]
    [InlineData(21, 0.3f, 2.95f)]
    [InlineData(25, 0.15f, 3.8f)]
    public void AnOnOffLaserCyclesOnItsAnimationEvents(int id, float on, float period)
    {
        Round.Empty();
        Round.Spectate();
        // The laser is placed in the third block, nth 2.
        Collider2D beam = Round.Place(id, 4.5f, 9, 2).GetComponent<Collider2D>();
        List<float> ons = new List<float>();
        List<float> offs = new List<float>();
        bool was = false;
        // Samples every 0.05 s and stops after two switch-ons, or after 3 + 2 × period seconds if
        // the laser does not cycle.
        for (float t = 0; t < 3 + 2 * period && ons.Count < 2; t += 0.05f)
        {
            Play.Run("wait 0.05");
            // A change from the last sample is a switch, and its time goes to the on or off list.
            if (beam.enabled != was)
            {
                (beam.enabled ? ons : offs).Add(Time.time);
                was = beam.enabled;
            }
        }
        Assert.True(ons.Count >= 2);
        // Checks how long the beam stays on and the time between two switch-ons, each within 0.1
        // s. Laser 21 is on for 0.3 s with a cycle of 2.95 s.
        Assert.InRange(offs[0] - ons[0], on - 0.1f, on + 0.1f);
        Assert.InRange(ons[1] - ons[0], period - 0.1f, period + 0.1f);
    }

    [Fact]
    public void AnElectricFieldShocksTomEachTimeItSwitchesOn()
    {
        Round.Empty();
        // The electric field is spawned right on Tom.
        Round.Spawn(26, Round.Tom.position.x, Round.Tom.position.y);
        Transform shock = Round.Tom.FindChild("Tom_Electrify_Animation");
        string first = Play.Run("wait 0.5");
        // The first shock takes about 15 to 17 fuel and starts the shock animation on Tom.
        Assert.InRange(Round.Fuel(first), 83, 85);
        Assert.True(shock.gameObject.activeSelf);
        Play.Run("wait 0.7");
        Assert.False(shock.gameObject.activeSelf);
        // A second switch-on, within the next second, shocks him again.
        Assert.InRange(Round.Fuel(Play.Run("wait 1")), 67, 70);
    }

    /// <summary>
    /// Level 1's first cube (the first block with this seed) holds a hidden asteroid beside Tom's path.
    /// Once out, its marker belongs to no block, and the next round recycles it.
    /// </summary>
    [Fact]
    public void LevelOnesHiddenAstroidComesOutWhenItsMarkerIsSeen()
    {
        Play.Start();
        // Opens the menu, starts a round, waits 4 s, then drags and holds Tom to one side. The
        // first block's hidden-astroid marker is then on screen.
        string parked = Play.Run("wait 2", "click Menu_TapToStart_Button1", "wait 4", "touch 360 640", "move 429 640", "hold");
        Assert.Contains("Hidden_Astroid(Clone)]", parked);
        CubeHolder block = Round.Blocks.First(b => b.cubeObjList.Any(o => o.name == "Hidden_Astroid(Clone)"));
        GameObject marker = block.cubeObjList.First(o => o.name == "Hidden_Astroid(Clone)");
        GameObject astroid = marker.transform.FindChild("Floating_Astroid").gameObject;
        // The astroid inside the marker stays inactive until the marker is seen.
        Assert.False(astroid.activeSelf);
        Assert.Matches("loose: .*Hidden_Astroid", Play.Run("wait 1.5"));
        Assert.True(astroid.activeInHierarchy);

        // The marker has left its block, so turning the camera away and back must log no error.
        Assert.DoesNotContain("Error", LookAwayAndBack());
        // With a fourth object again, as after a refill, the marker's old place is in the list.
        block.AddPrefab(2, 0, 0);
        LookAwayAndBack();
        // The list holds the block's remaining objects, with no marker among them.
        Assert.Equal(new[] { "Static_Astroid(Clone)", "Static_Astroid(Clone)", "Coins_Line(Clone)", "Coins_Line(Clone)" }, block.cubeObjList.Select(o => o.name));

        GameManager.instance.GameOver();
        // The next round recycles the marker, so no hidden astroid comes loose early.
        Assert.DoesNotMatch("loose: .*Hidden_Astroid", Play.Run("wait 1", "click Menu_TapToStart_Button1", "wait 4"));
    }

    /// <summary>The camera turned away for a moment, so that what it sees comes into view again.</summary>
    static string LookAwayAndBack()
    {
        // Moving 3000 units sideways takes everything out of view for 0.1 s before the camera
        // returns.
        Camera.main.transform.position += new Vector3(3000, 0, 0);
        Play.Run("wait 0.1");
        Camera.main.transform.position -= new Vector3(3000, 0, 0);
        return Play.Run("wait 0.1");
    }

    [Fact]
    public void AnAstroidFieldGetsItsHitAstroidsBackWhenItsBlockIsReloaded()
    {
        Round.Empty();
        Vector3 tom = Round.Tom.position;
        // The field is placed 90 below Tom.
        GameObject field = Round.PlaceAt(27, tom.x, tom.y - 90);
        // The one child astroid above the field's centre is the one that meets Tom.
        GameObject hit = field.GetComponentsInChildren<FloatingAstroid>().Single(a => a.transform.localPosition.y > 0).gameObject;
        Vector3 place = hit.transform.localPosition;
        Play.Run("wait 0.8");
        Assert.False(hit.activeSelf);
        Assert.Equal(field.transform, hit.transform.parent);
        // The hit astroid is switched off but stays in the field at its old place.
        Assert.Equal(place, hit.transform.localPosition);
        Round.Spectate();
        // With Tom out of reach, 4.5 s is enough for the block to scroll off and the field to be
        // recycled. Recycling switches the hit astroid back on.
        Play.Run("wait 4.5");
        Assert.Equal("ObjectPool", field.transform.parent.name);
        Assert.True(hit.activeSelf);
    }

    [Fact]
    public void ABonusGateCheersOnceAndKeepsTheColour()
    {
        Round.Empty();
        // The bonus gate is placed just above Tom.
        GameObject gate = Round.PlaceAt(1, Round.Tom.position.x, Round.Tom.position.y + 30);
        string cheer = Play.Run("wait 0.5");
        Assert.Matches("NewLevel_Holder_Text: \"[^\"]+\"", cheer);
        Assert.Contains("colour 0", cheer);
        // The gate's collider is off after the cheer, so it cannot cheer twice.
        Assert.False(gate.GetComponent<Collider2D>().enabled);
    }
}

using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>A round in play, cleared so that only what a test places meets Tom.</summary>
internal static class Round
{
    public static Transform Tom => GameManager.instance.tomController.transform;

    public static CubeHolder[] Blocks => CubeManager.instance.GetComponentsInChildren<CubeHolder>();

    /// <summary>Starts a round in the given suit and empties every block.</summary>
    public static void Empty(int suit = 0)
    {
        Play.Start();
        SavedParameters.SetParamater("CurrentSuit", suit);
        Play.StartRound();
        Clear();
    }

    /// <summary>Empties every block, so no random pickup or obstacle meets Tom before a test's own.</summary>
    public static void Clear()
    {
        foreach (CubeHolder block in Blocks)
        {
            block.RemoveAll();
        }
    }

    /// <summary>A pool prefab taken out at a world point, outside any block.</summary>
    public static GameObject Spawn(int id, float x, float y)
    {
        return ObjectPool.instance.startupPools[id].prefab.Spawn(new Vector3(x, y, 0), Quaternion.identity);
    }

    /// <summary>A pool prefab placed in a cell of a block (0 the lowest), as the level tables place them.</summary>
    public static GameObject Place(int id, float x, float y, int nth = 0)
    {
        CubeHolder block = Blocks.OrderBy(b => b.transform.position.y).ElementAt(nth);
        block.AddPrefab(id, y, x);
        return block.cubeObjList.Last();
    }

    /// <summary>A pool prefab placed in a block (0 the lowest) at a world point, as a cell off the block's corner.</summary>
    public static GameObject PlaceAt(int id, float x, float y, int nth = 0)
    {
        Vector3 block = Blocks.OrderBy(b => b.transform.position.y).ElementAt(nth).transform.position;
        return Place(id, (x - block.x + 720) / 144, (y - block.y + 720) / 144, nth);
    }

    /// <summary>Tom's collider off, so that what flies or slides by misses him.</summary>
    public static void Spectate()
    {
        GameManager.instance.tomController.tomCollider.enabled = false;
    }

    /// <summary>The fuel in percent that the screen shows.</summary>
    public static int Fuel(string screen)
    {
        return int.Parse(System.Text.RegularExpressions.Regex.Match(screen, @"fuel (\d+)%").Groups[1].Value);
    }

    /// <summary>A power-up of a kind at Tom.</summary>
    public static Powerup PowerupAtTom(Powerup.PowerUpTypes kind)
    {
        Powerup powerup = Spawn(4, Tom.position.x, Tom.position.y + 50).GetComponent<Powerup>();
        powerup.SetPowerup(kind);
        return powerup;
    }
}

/// <summary>Job 6: coins, the magnet, and each power-up kind, with the odds that pick the kind.</summary>
public class PickupTests
{
    [Theory]
    [InlineData(0, "5")]
    [InlineData(18, "10")]
    public void FlyingIntoACoinGroupAddsGold(int suit, string gold)
    {
        Round.Empty(suit);
        Round.Place(3, 4.5f, 0);
        Assert.Contains("Coins_Column(Clone)", Play.Run("screen"));
        Assert.Contains("Gold_Counter: \"" + gold + "\"", Play.Run("wait 2.5"));
    }

    [Fact]
    public void TheMagnetPullsCoinsOffTomsPathUntilItWearsOff()
    {
        Round.Empty();
        Round.PowerupAtTom(Powerup.PowerUpTypes.Magnet);
        Assert.Contains("powerup Magnet", Play.Run("wait 0.1"));
        Round.Place(3, 2, 0);
        Assert.Contains(Enumerable.Range(0, 40).Select(i => Play.Run("wait 0.02")).ToList(), s => s.Contains("powerup Magnet  pulling "));
        Assert.Contains("Gold_Counter: \"5\"", Play.Run("wait 1.7"));
        Assert.Contains("powerup None", Play.Run("wait 4.8"));
        Assert.False(GameManager.instance.tomController.pussyMagnet.activeSelf);
    }

    [Fact]
    public void FuelFillsTheTank()
    {
        Round.Empty();
        FuelManager.instance.SetFuel(FuelManager.instance.powerBlockLength / 2);
        Round.Spawn(5, Round.Tom.position.x, Round.Tom.position.y + 50);
        Assert.InRange(Round.Fuel(Play.Run("wait 0.5")), 88, 90);
    }

    [Fact]
    public void AHeartFliesToTheCounterAndAddsAHeart()
    {
        Round.Empty();
        Powerup heart = Round.PowerupAtTom(Powerup.PowerUpTypes.Heart);
        Play.Run("wait 0.2");
        Assert.True(heart.transform.position.x < -100 && heart.transform.position.y > 700);
        Assert.Contains("Hearts_Counter: \"7\"", Play.Run("screen"));
        Assert.Contains("Hearts_Counter: \"8\"", Play.Run("wait 0.3"));
        Assert.False(heart.gameObject.activeSelf);
    }

    [Fact]
    public void SlowMotionSlowsTheScrollForSevenSeconds()
    {
        Round.Empty();
        Round.PowerupAtTom(Powerup.PowerUpTypes.Slowmo);
        Assert.Contains("speed -9  fuel 100%", Play.Run("wait 0.1"));
        Assert.Contains("powerup Slowmo", Play.Run("screen"));
        Assert.Contains("powerup None", Play.Run("wait 7"));
        Assert.Contains("speed -10 ", Play.Run("wait 2.1"));
    }

    [Fact]
    public void TheBottleShrinksTomForSevenSeconds()
    {
        Round.Empty();
        Round.PowerupAtTom(Powerup.PowerUpTypes.Bottle);
        Assert.Contains("scale 0.5 powerup Bottle", Play.Run("wait 0.4"));
        Assert.Contains("scale 1 powerup None", Play.Run("wait 8"));
    }

    [Fact]
    public void SlowMotionTakenDuringTheBottleBringsTomBackToSize()
    {
        Round.Empty();
        Round.PowerupAtTom(Powerup.PowerUpTypes.Bottle);
        Assert.Contains("scale 0.5 powerup Bottle", Play.Run("wait 0.4"));
        Round.PowerupAtTom(Powerup.PowerUpTypes.Slowmo);
        Assert.Contains("scale 1 powerup Slowmo", Play.Run("wait 1.5"));
    }

    [Fact]
    public void PowerupsAheadAreRerolledWhenFuelTurnsLow()
    {
        Round.Empty();
        Powerup[] ahead = Enumerable.Range(0, 30).Select(i => Round.Place(4, i % 10, i / 10, 1).GetComponent<Powerup>()).ToArray();
        foreach (Powerup powerup in ahead)
        {
            powerup.SetPowerup(Powerup.PowerUpTypes.Magnet);
        }
        FuelManager.instance.SetFuel(FuelManager.instance.powerBlockLength * 0.151f);
        Assert.Contains("fuel 15%", Play.Run("wait 0.2"));
        Assert.True(FuelManager.instance.isLow);
        Assert.True(ahead.Count(p => p.currPowerupType == Powerup.PowerUpTypes.Fuel) >= 15);
    }

    /// <summary>
    /// CubeHolder.PowerupProbability's shares of each kind for fuel low or not and hearts left or
    /// not: fuel, heart, and a third of the rest each for bottle, magnet and slow motion.
    /// </summary>
    [Theory]
    [InlineData(false, false, 0.45, 0.07)]
    [InlineData(true, true, 0.70, 0.15)]
    [InlineData(true, false, 0.80, 0.07)]
    [InlineData(false, true, 0.42, 0.18)]
    public void PowerupOddsFollowFuelAndHearts(bool lowFuel, bool noHearts, double fuel, double heart)
    {
        Play.Start();
        FuelManager.instance.isLow = lowFuel;
        GameManager.instance.GoldUIHolder.noHearts = noHearts;
        MethodInfo pick = typeof(CubeHolder).GetMethod("PowerupProbability", BindingFlags.NonPublic | BindingFlags.Instance);
        const int rolls = 6000;
        Powerup.PowerUpTypes[] kinds = Enumerable.Range(0, rolls).Select(i => (Powerup.PowerUpTypes)pick.Invoke(Round.Blocks[0], null)).ToArray();
        double Share(Powerup.PowerUpTypes kind) => kinds.Count(k => k == kind) / (double)rolls;
        Assert.InRange(Share(Powerup.PowerUpTypes.Fuel), fuel - 0.03, fuel + 0.03);
        Assert.InRange(Share(Powerup.PowerUpTypes.Heart), heart - 0.03, heart + 0.03);
        foreach (Powerup.PowerUpTypes kind in new[] { Powerup.PowerUpTypes.Bottle, Powerup.PowerUpTypes.Magnet, Powerup.PowerUpTypes.Slowmo })
        {
            Assert.InRange(Share(kind), (1 - fuel - heart) / 3 - 0.03, (1 - fuel - heart) / 3 + 0.03);
        }
    }
}

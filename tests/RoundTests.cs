/*
 * Tests the two timed levels by building their objects on the empty scene, stepping the game clock
 * with Engine.Run and firing triggers with the player, then checking spawned flags, feedback
 * playback and player health. The race hides its coins until the start trigger, picks them one per
 * simulated second and ends at the goal, while whack-a-mole spawns moles from one spawn point once
 * its area is triggered. xUnit builds a fresh instance per test, so the fields start new each
 * time, and BuildRace or BuildMoles must run before any trigger.
 */
using System.Linq;
using MoreMountains.Feedbacks;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The timed levels: the level 9 coin race and whack-a-mole.</summary>
public class RoundTests : LevelTest
{
    readonly Inventory inventory;
    readonly MMF_Player completion, shooting;
    readonly TMP_Text timerText;
    readonly GameObject[] coins;
    readonly GameObject raceStart, raceGoal, moleArea;

    // Built after the base constructor has loaded the empty scene.
    public RoundTests()
    {
        inventory = NewInventory();
        completion = Feedback();
        shooting = Feedback();
        timerText = new GameObject("TimerText").AddComponent<TMP_Text>();
        coins = new[] { new GameObject("Coin0") { tag = "Coin" }, new GameObject("Coin1") { tag = "Coin" } };
        raceStart = new GameObject("RaceStart");
        raceGoal = new GameObject("RaceGoal");
        moleArea = new GameObject("MoleArea");
    }

    void BuildRace()
    {
        foreach (var coin in coins)
            coin.SetActive(false);
        var timerUI = new GameObject("TimerUI").AddComponent<TimerUI>(("timeLimit", 10f), ("timerText", timerText));
        raceStart.AddComponent<l9_timer>(("Coins", coins));
        raceGoal.AddComponent<l9_finish>(("playerInventory", inventory), ("timerUI", timerUI),
            ("speedFlag", new GameObject("SpeedFlag")), ("completionFeedbacks", completion));
        new GameObject("RaceTurret").AddComponent<LazerTurretRace>(("lazerTurretMuzzle", Particles("Muzzle")), ("lazer", Particles("Lazer")));
        Engine.Frame();
        Engine.Trigger(raceStart, player);
        // A precondition for every race test: the start trigger must have revealed the hidden
        // coins.
        Assert.All(coins, coin => Assert.True(coin.activeSelf));
    }

    void PickCoins(int count)
    {
        foreach (var coin in coins.Take(count))
        {
            // Each pick follows one second of game time, so picking n coins takes n seconds off
            // the timer.
            Engine.Run(1f);
            Pick(inventory, Item("Coin"));
            GameObject.Destroy(coin);
        }
    }

    [Fact]
    public void RaceWonInTimeSpawnsTheSpeedFlag()
    {
        BuildRace();
        PickCoins(2);
        // The 10 second limit minus two one-second picks leaves 8.0.
        Assert.Equal("8.0", timerText.text);
        Engine.Trigger(raceGoal, player);
        Assert.Equal(1, Spawned("SpeedFlag"));
        Assert.True(completion.IsPlaying);
        Assert.False(Dead(playerHealth));
    }

    [Fact]
    public void RaceTimeRunningOutKillsThePlayer()
    {
        BuildRace();
        PickCoins(2);
        // After the picks 8 seconds remain; 7.9 leaves 0.1, and the next 0.2 crosses zero.
        Engine.Run(7.9f);
        Assert.False(Dead(playerHealth));
        Engine.Run(0.2f);
        Assert.Equal("0.0", timerText.text);
        Assert.True(Dead(playerHealth));
        Engine.Trigger(raceGoal, player);
        Assert.Equal(0, Spawned("SpeedFlag"));
    }

    [Fact]
    public void RaceWithCoinsLeftKillsAndGrantsNothing()
    {
        BuildRace();
        // With both coins still out, reaching the goal grants nothing.
        Engine.Trigger(raceGoal, player);
        Assert.Equal(0, Spawned("SpeedFlag"));
        PickCoins(1);
        // One coin is still uncollected, which counts as a failed race.
        Engine.Trigger(raceGoal, player);
        Assert.True(Dead(playerHealth));
        Assert.False(completion.IsPlaying);
        Assert.Equal(0, Spawned("SpeedFlag"));
    }

    void BuildMoles()
    {
        var spawnPoint = new GameObject("SpawnPoint");
        spawnPoint.transform.position = new Vector3(1f, 2f, 3f);
        moleArea.AddComponent<wackamole>(("molePrefab", new GameObject("Mole")), ("SpawnPoints", new[] { spawnPoint }),
            ("spawnInterval", 10f), ("gameTime", 5f), ("moleFlag", new GameObject("MoleFlag")),
            ("completionFeedback", completion), ("shootingFeedback", shooting));
        Engine.Trigger(moleArea, player);
    }

    [Fact]
    public void EveryMoleKilledSpawnsTheMoleFlag()
    {
        BuildMoles();
        var mole = Engine.Objects.Single(o => o.name == "Mole(Clone)");
        Assert.Equal(new Vector3(6f, 3.5f, 2f), mole.transform.position);
        MMGameEvent.Trigger("MoleKill");
        // The killed mole is gone once 3.1 seconds have passed.
        Engine.Run(3.1f);
        Assert.DoesNotContain(mole, Engine.Objects);
        // 3.1 plus 2 seconds passes the 5 second game time.
        Engine.Run(2f);
        Assert.Equal(1, Spawned("MoleFlag"));
        Assert.True(completion.IsPlaying);
        Assert.False(Dead(playerHealth));
    }

    [Fact]
    public void MoleMissedKillsThePlayerAndTheNextRoundCountsAfresh()
    {
        BuildMoles();
        Engine.Run(1f);
        // A second trigger during a running round adds no mole, as the next assertion shows.
        Engine.Trigger(moleArea, player);
        Assert.Equal(1, Spawned("Mole"));
        // 1 plus 4.1 seconds passes the 5 second game time with the mole still alive.
        Engine.Run(4.1f);
        Assert.True(shooting.IsPlaying);
        Assert.True(Dead(playerHealth));
        Assert.Equal(0, Spawned("MoleFlag"));
        // A new round needs only its own kill to earn the flag, so the earlier miss is not carried
        // over.
        Engine.Trigger(moleArea, player);
        MMGameEvent.Trigger("MoleKill");
        Engine.Run(5.1f);
        Assert.Equal(1, Spawned("MoleFlag"));
    }
}

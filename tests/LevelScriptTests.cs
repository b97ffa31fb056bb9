using System;
using System.Security.Cryptography;
using System.Text;
using Cinemachine;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelScriptTests : LevelTest
{
    /// <summary>
    /// Rotates about y only, and the rotation's text is the key. For example, 90 degrees gives
    /// "(0.00000, 0.70711, 0.00000, 0.70711)".
    /// </summary>
    Decryptor NewDecryptor(float yAngle)
    {
        var decryptor = new GameObject("Decryptor").AddComponent<Decryptor>();
        decryptor.transform.localRotation = Quaternion.Euler(0f, yAngle, 0f);
        return decryptor;
    }

    [Fact]
    public void PickedFlagIsDecryptedInTheInventory()
    {
        var inventory = NewInventory();
        string key = NewDecryptor(90f).transform.localRotation.ToString();
        // The description is encrypted under the decryptor's own rotation text, so picking the
        // item should leave plain text in the slot.
        Pick(inventory, Item("SpeedFlag", Encryption.Base64Encode("GHCTF{picked}", key)));
        Assert.Equal("GHCTF{picked}", inventory.Content[0].Description);
    }

    [Fact]
    public void DecryptorSkipsOtherItemsEventsKeysAndDecryptedText()
    {
        var inventory = NewInventory();
        var decryptor = NewDecryptor(90f);
        string encrypted = Encryption.Base64Encode("GHCTF{skipped}", decryptor.transform.localRotation.ToString());
        // A Coin item, a null item, an item picked but never stored, and a Drop event must all
        // leave the encrypted text as it is.
        Pick(inventory, Item("Coin", encrypted));
        MMInventoryEvent.Trigger(MMInventoryEventType.Pick, null);
        MMInventoryEvent.Trigger(MMInventoryEventType.Pick, Item("LostFlag", encrypted));
        var flag = Item("Flag", encrypted);
        // AddItem without a Pick event stores the Flag in slot 1, after the Coin in slot 0.
        // LostFlag is never stored.
        inventory.AddItem(flag, 1);
        MMInventoryEvent.Trigger(MMInventoryEventType.Drop, flag);
        Assert.All(inventory.Content, item => Assert.Equal(encrypted, item.Description));

        MMInventoryEvent.Trigger(MMInventoryEventType.Select, inventory.Content[1]);
        // Selecting twice must not decrypt already decrypted text a second time; the description
        // stays plain after both events.
        MMInventoryEvent.Trigger(MMInventoryEventType.Select, inventory.Content[1]);
        Assert.Equal("GHCTF{skipped}", inventory.Content[1].Description);

        // Euler(90, 0, 0) gives (0.70711, 0, 0, 0.70711). Its text differs from the key the
        // description was encrypted under, so OtherFlag in slot 2 stays encrypted.
        decryptor.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        Pick(inventory, Item("OtherFlag", encrypted));
        Assert.Equal(encrypted, inventory.Content[2].Description);
    }

    [Fact]
    public void EncryptionRoundTripsUnderItsKeyOnly()
    {
        // The text is longer than 32 bytes, so the round trip covers more than one key length.
        const string text = "GHCTF{a sample text longer than the 32 key bytes}";
        string encrypted = Encryption.Base64Encode(text, "key");
        Assert.Equal(text, Encryption.Base64Decode(encrypted, "key"));
        Assert.NotEqual(text, Encryption.Base64Decode(encrypted, "other key"));
        // Input that is not Base64 must throw FormatException rather than give back text.
        Assert.Throws<FormatException>(() => Encryption.Base64Decode("not base64!", "key"));
        // GetHashString must equal the upper-case hex of the SHA-256 of the UTF-8 key.
        Assert.Equal(Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("key"))), Encryption.GetHashString("key"));
    }

    [Fact]
    public void FishQuestGrantsTheFlagOnlyWithFish()
    {
        var inventory = NewInventory();
        var completion = new GameObject("QuestGiver");
        var warning = new GameObject("AntiCheatWarning");
        // The warning starts inactive, so the later check shows that the quest turned it on.
        warning.SetActive(false);
        var feedback = Feedback();
        var quest = new GameObject("FishQuest");
        quest.AddComponent<HasFish>(("inventory", inventory), ("fishFlag", new GameObject("FishFlag")),
            ("completionObjects", new[] { completion }), ("completedFeedback", feedback), ("antiCheatWarnings", new[] { warning }));
        // The first trigger has no fish in the inventory: it only logs, and no flag is spawned.
        Engine.Trigger(quest, player);
        Assert.Contains("Log: No fish found :(", Engine.Log);
        Assert.Equal(0, Spawned("FishFlag"));

        inventory.AddItem(Item("Fish"), 1);
        // With a Fish stored, one flag is spawned, the feedback plays, the completion object is
        // hidden and the warning is shown.
        Engine.Trigger(quest, player);
        Assert.Equal(1, Spawned("FishFlag"));
        Assert.True(feedback.IsPlaying);
        Assert.False(completion.activeSelf);
        Assert.True(warning.activeSelf);
    }

    [Fact]
    public void FishQuestWithoutInventoryLogsAnError()
    {
        var quest = new GameObject("FishQuest");
        // No fields are set, so the quest has no inventory to search.
        quest.AddComponent<HasFish>();
        Engine.Trigger(quest, player);
        Assert.Contains("Error: Could not get player inventory", Engine.Log);
    }

    [Fact]
    public void KillFloorKillsPlayersAndEnemiesOnly()
    {
        var floor = new GameObject("KillFloor");
        floor.AddComponent<KillFloor>();
        // The enemy has a Collider but no Health, which is what makes the floor log its warning.
        var enemy = new GameObject("Enemy") { tag = "Enemy" };
        enemy.AddComponent<Collider>();
        var crate = new GameObject("Crate");
        crate.AddComponent<Collider>();
        // The crate has Health but neither the Player nor the Enemy tag, so the floor must leave
        // it alive.
        var crateHealth = crate.AddComponent<Health>();
        foreach (var other in new[] { player, enemy, crate })
            Engine.Trigger(floor, other);
        Assert.True(Dead(playerHealth));
        Assert.False(Dead(crateHealth));
        Assert.Contains(Engine.Log, line => line.StartsWith("Warning: Cannot find health"));
    }

    [Fact]
    public void LazerTurretFiresOnTheEventAndKillsOnlyWhenSet()
    {
        var muzzle = Particles("Muzzle");
        var turret = new GameObject("Turret");
        var lazerTurret = turret.AddComponent<LazerTurret>(("lazerTurretMuzzle", muzzle), ("lazer", Particles("Lazer")));
        // Entering fires the turret, but it does not kill while doesKill is unset.
        Engine.Trigger(turret, player);
        Assert.True(muzzle.isPlaying);
        Assert.Equal(1, Spawned("Lazer"));
        Assert.False(Dead(playerHealth));

        // Setting doesKill after the component is added changes it at run time. The "fire_lazer"
        // game event then fires a second lazer, and this one kills.
        Engine.Set(lazerTurret, ("doesKill", true));
        MMGameEvent.Trigger("fire_lazer");
        Assert.Equal(2, Spawned("Lazer"));
        Assert.True(Dead(playerHealth));
    }

    [Fact]
    public void RaceTurretKillsThePlayerWhoEnters()
    {
        var muzzle = Particles("Muzzle");
        var turret = new GameObject("RaceTurret");
        turret.AddComponent<LazerTurretRace>(("lazerTurretMuzzle", muzzle), ("lazer", Particles("Lazer")));
        // The race turret needs no setting to kill the player who enters, and it still plays its
        // muzzle and spawns one lazer.
        Engine.Trigger(turret, player);
        Assert.True(Dead(playerHealth));
        Assert.True(muzzle.isPlaying);
        Assert.Equal(1, Spawned("Lazer"));
    }

    [Fact]
    public void CameraFollowsThePlayerOnceSpawnCompletes()
    {
        var camera = new GameObject("VirtualCamera").AddComponent<CinemachineVirtualCamera>();
        new GameObject("CameraStart").AddComponent<LevelStartCamera>(("cinemachineVirtualCamera", camera));
        // LevelStart alone leaves the camera without a target.
        TopDownEngineEvent.Trigger(TopDownEngineEventTypes.LevelStart);
        Assert.Null(camera.Follow);
        TopDownEngineEvent.Trigger(TopDownEngineEventTypes.SpawnComplete);
        Assert.Same(player.transform, camera.Follow);
        Assert.Same(player.transform, camera.LookAt);

        // An inactive player is skipped by the tag search, so the next SpawnComplete logs an error
        // instead of following it.
        player.SetActive(false);
        TopDownEngineEvent.Trigger(TopDownEngineEventTypes.SpawnComplete);
        Assert.Contains("Error: No player found for camera", Engine.Log);
    }

    GameObject Exit(out MeshCollider holeCollider)
    {
        var hole = new GameObject("ExitHole");
        holeCollider = hole.AddComponent<MeshCollider>();
        var exit = new GameObject("Exit");
        // The delay of 2 is in seconds, as the 1.9 s and 2.1 s checks below show.
        exit.AddComponent<NextLevel>(("exitHole", hole), ("TransitionDelay", 2));
        return exit;
    }

    [Fact]
    public void ExitLoadsTheNextSceneAfterTheDelay()
    {
        // With two scenes, index 1 exists to load from index 0.
        SceneManager.sceneCountInBuildSettings = 2;
        Engine.Trigger(Exit(out var holeCollider), player);
        // The hole's collider is turned off at once, before the delay passes.
        Assert.False(holeCollider.enabled);
        // After 1.9 s the scene has not changed; after 0.2 s more, 2.1 s in all, it has.
        Engine.Run(1.9f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Engine.Run(0.2f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void ExitInTheLastSceneLoadsNothing()
    {
        // With one scene, index 0 is the last, so nothing loads, a log line is written and the
        // hole's collider stays on.
        SceneManager.sceneCountInBuildSettings = 1;
        Engine.Trigger(Exit(out var holeCollider), player);
        Engine.Run(3f);
        Assert.True(holeCollider.enabled);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("Log: No more levels to load...", Engine.Log);
    }

    [Fact]
    public void ReachingLevelFourGoalOpensTheCover()
    {
        var cover = new GameObject("HoleCover");
        new GameObject("CoverOpener").AddComponent<OpenCover>(("holeCover", cover));
        var goal = new GameObject("Goal");
        goal.AddComponent<l4_complete>();
        Engine.Trigger(goal, player);
        var rotation = cover.transform.localRotation;
        // Sine of π/3 for x and 0.5 for w mean a half-angle of 60 degrees, so the cover ends
        // turned 120 degrees about x.
        Assert.Equal(Math.Sin(Math.PI / 3), rotation.x, 4);
        Assert.Equal(0.5, rotation.w, 4);
        Assert.Equal(0, rotation.y + rotation.z, 4);
    }

    [Fact]
    public void PitCompleteSpawnsItsFlagOnce()
    {
        var feedback = Feedback();
        var pit = new GameObject("PitEnd");
        pit.AddComponent<PitComplete>(("pitflag", new GameObject("PitFlag")), ("completionFeedbacks", feedback));
        Engine.Trigger(pit, player);
        // A second trigger must not spawn a second flag.
        Engine.Trigger(pit, player);
        Assert.True(feedback.IsPlaying);
        Assert.Equal(1, Spawned("PitFlag"));
    }

    [Fact]
    public void PitFallSwapsTheFloorsForPits()
    {
        var floor = new GameObject("Floor");
        var floor2 = new GameObject("Floor2");
        var pits = new[] { new GameObject("Pit") };
        var flag = new GameObject("Flag");
        var trap = new GameObject("PitTrap");
        trap.AddComponent<PitFall>(("floor", floor), ("floor2", floor2), ("pitObjects", pits), ("flag", flag));
        // One frame runs Start, which leaves the pits inactive before the trap is entered.
        Engine.Frame();
        Assert.False(pits[0].activeSelf);
        Engine.Trigger(trap, player);
        Assert.False(floor.activeSelf || floor2.activeSelf);
        Assert.True(pits[0].activeSelf);
        // The flag leaves Engine.Objects at once, because a destroy with no delay removes it
        // immediately in this engine.
        Assert.DoesNotContain(flag, Engine.Objects);
    }

    [Fact]
    public void ChestOpensOnlyWithAKey()
    {
        var inventory = NewInventory();
        var chestObj = new GameObject("Chest");
        var fail = Feedback();
        var completion = Feedback();
        var chest = chestObj.AddComponent<chest>(("playerInventory", inventory), ("hiddenFlag", new GameObject("HiddenFlag")),
            ("chestObj", chestObj), ("failFeedbacks", fail), ("completionFeedbacks", completion));
        // Without a Key, only the fail feedback plays, and the chest and its flag stay as they
        // were.
        chest.OpenChest();
        Assert.True(fail.IsPlaying);
        Assert.True(chestObj.activeSelf);
        Assert.Equal(0, Spawned("HiddenFlag"));

        inventory.AddItem(Item("Key"), 1);
        // With a Key stored, the chest object is hidden, the completion feedback plays and one
        // hidden flag is spawned.
        chest.OpenChest();
        Assert.False(chestObj.activeSelf);
        Assert.True(completion.IsPlaying);
        Assert.Equal(1, Spawned("HiddenFlag"));
    }

    [Fact]
    public void FirstDamageToAnEnemyStartsTheDialogue()
    {
        var dialogue = new GameObject("Dialogue");
        dialogue.SetActive(false);
        var movement = player.AddComponent<CharacterMovement>();
        new GameObject("Level2").AddComponent<l2_dialogue>(("dialogueActivation", dialogue), ("characterMovement", movement));
        var enemy = new GameObject("Enemy") { tag = "Enemy" }.AddComponent<Health>();
        // Damage to the player's own Health does not count; only damage to an Enemy-tagged Health
        // starts the dialogue.
        MMDamageTakenEvent.Trigger(playerHealth);
        Assert.False(dialogue.activeSelf || movement.AbilityPermitted);

        MMDamageTakenEvent.Trigger(enemy);
        Assert.True(dialogue.activeSelf && movement.AbilityPermitted);
        movement.AbilityPermitted = false;
        // A second hit to the enemy must not permit movement again after it has been turned off.
        MMDamageTakenEvent.Trigger(enemy);
        Assert.False(movement.AbilityPermitted);
    }

    [Fact]
    public void LotteryPlaysForPickedFlagsOnly()
    {
        var feedback = Feedback();
        new GameObject("Lottery").AddComponent<lottery_check>(("completionMMF", feedback));
        var inventory = NewInventory();
        // Selecting the flag and picking a Coin leave the feedback unplayed; only picking the
        // LotteryFlag plays it.
        MMInventoryEvent.Trigger(MMInventoryEventType.Select, Item("LotteryFlag"));
        Pick(inventory, Item("Coin"));
        Assert.False(feedback.IsPlaying);
        Pick(inventory, Item("LotteryFlag"));
        Assert.True(feedback.IsPlaying);
    }
}

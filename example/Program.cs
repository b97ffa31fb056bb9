// The start: plays the engine's part for level 9, the timed coin race, and no more. It builds the
// level from the game's scripts, walks the player through it and prints what the player would see.
using System;
using Cinemachine;
using MoreMountains.Feedbacks;
using MoreMountains.InventoryEngine;
using MoreMountains.TopDownEngine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

// LoadScene clears every object, so it has to come before the level is built. With 11 scenes
// counted, index 9 is not the last one, so the exit has a scene 10 to load.
SceneManager.sceneCountInBuildSettings = 11;
SceneManager.LoadScene(9);

// Engine.Trigger hands this Collider to the trigger handlers; without it they would receive null.
var player = new GameObject("Player") { tag = "Player" };
player.AddComponent<Collider>();
player.AddComponent<Health>();
var inventory = new GameObject("MainInventory") { tag = "Inventory" }.AddComponent<Inventory>();
var camera = new GameObject("VirtualCamera").AddComponent<CinemachineVirtualCamera>();
// Each (name, value) pair sets a serialized field by reflection. A name that matches no field
// makes SetValue fail on a null FieldInfo.
new GameObject("CameraStart").AddComponent<LevelStartCamera>(("cinemachineVirtualCamera", camera));

var timerText = new GameObject("TimerText").AddComponent<TMP_Text>();
// A timeLimit of 20 replaces the field's default of 30, so the countdown starts from 20 once
// TimerStart is raised.
var timerUI = new GameObject("TimerUI").AddComponent<TimerUI>(("timeLimit", 20f), ("timerText", timerText));
var coins = new GameObject[3];
for (int i = 0; i < coins.Length; i++)
{
    coins[i] = new GameObject("Coin" + i) { tag = "Coin" };
    // Inactive coins get no Start or Update from the frame loop, and a tag search does not find
    // them.
    coins[i].SetActive(false);
}
var start = new GameObject("RaceStart");
start.AddComponent<l9_timer>(("Coins", coins));
var goal = new GameObject("RaceGoal");
var completion = goal.AddComponent<MMF_Player>();
goal.AddComponent<l9_finish>(("playerInventory", inventory), ("timerUI", timerUI),
    ("speedFlag", new GameObject("SpeedFlag")), ("completionFeedbacks", completion));
new GameObject("RaceTurret").AddComponent<LazerTurretRace>(
    ("lazerTurretMuzzle", new GameObject("Muzzle").AddComponent<ParticleSystem>()),
    ("lazer", new GameObject("Lazer").AddComponent<ParticleSystem>()));

var decryptor = new GameObject("Decryptor").AddComponent<Decryptor>();
// Euler(0, 90, 0) gives (0, 0.70711, 0, 0.70711). Its text, "(0.00000, 0.70711, 0.00000,
// 0.70711)", is the key the flag description is encrypted under below.
decryptor.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
var lotteryFeedback = new GameObject("FlagFeedback").AddComponent<MMF_Player>();
new GameObject("LotteryCheck").AddComponent<lottery_check>(("completionMMF", lotteryFeedback));
var exitHole = new GameObject("ExitHole");
exitHole.AddComponent<MeshCollider>();
var exit = new GameObject("Exit");
exit.AddComponent<NextLevel>(("exitHole", exitHole), ("TransitionDelay", 2));

// The item goes into the inventory before Pick is raised, so listeners already find it stored.
// Destroying a null object does nothing in this engine.
void Pick(GameObject picked, InventoryItem item)
{
    inventory.AddItem(item, 1);
    MMInventoryEvent.Trigger(MMInventoryEventType.Pick, item);
    GameObject.Destroy(picked);
}

TopDownEngineEvent.Trigger(TopDownEngineEventTypes.SpawnComplete);
// One second is 50 frames of 0.02 s, and the first frame runs each behaviour's Start.
Engine.Run(1f);
Engine.Trigger(start, player);
foreach (var coin in coins)
{
    // Three coins picked two seconds apart use six of the twenty seconds on the timer.
    Engine.Run(2f);
    Pick(coin, new InventoryItem { name = "Coin", ItemID = "Coin", ItemName = "Coin" });
}
Engine.Run(1f);
Engine.Trigger(goal, player);

// The game's data holds the flag's text encrypted under the Decryptor's rotation.
var flagItem = new InventoryItem
{
    name = "SpeedFlag", ItemID = "SpeedFlag", ItemName = "Speed Flag",
    Description = Encryption.Base64Encode("GHCTF{example_speed_flag}", decryptor.transform.localRotation.ToString())
};
// Instantiate names a clone after its source plus "(Clone)". If no flag was spawned, this gives
// null.
Pick(Engine.Objects.Find(o => o.name == "SpeedFlag(Clone)"), flagItem);
// AddItem stored a copy, so the description is read from the inventory's slot and not from
// flagItem.
string flagDescription = inventory.Content[inventory.InventoryContains("SpeedFlag")[0]].Description;

Engine.Trigger(exit, player);
// NextLevel was given a two-second delay. The loop gives up after 1000 frames (20 s of simulated
// time) or when the game quits.
for (int frames = 0; SceneManager.GetActiveScene().buildIndex == 9 && !Engine.Quit && frames < 1000; frames++)
    Engine.Frame();

// IsPlaying only records that PlayFeedbacks was called.
Console.WriteLine();
Console.WriteLine("Camera follows:   " + camera.Follow?.name);
Console.WriteLine("Timer shows:      " + timerText.text);
Console.WriteLine("Race feedback:    " + (completion.IsPlaying ? "played" : "not played"));
Console.WriteLine("Flag feedback:    " + (lotteryFeedback.IsPlaying ? "played" : "not played"));
Console.WriteLine("Flag description: " + flagDescription);
Console.WriteLine("Scene index:      " + SceneManager.GetActiveScene().buildIndex);

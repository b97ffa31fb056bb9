using System.Linq;
using MoreMountains.Feedbacks;
using MoreMountains.InventoryEngine;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene holding only the player, as a level does.</summary>
public abstract class LevelTest
{
    protected readonly GameObject player;
    protected readonly Health playerHealth;

    protected LevelTest()
    {
        SceneManager.LoadScene(0);
        Engine.Log.Clear();
        Engine.Quit = false;
        player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<Collider>();
        playerHealth = player.AddComponent<Health>();
    }

    protected static bool Dead(Health health) => health.CurrentHealth == 0;

    protected static int Spawned(string prefabName) => Engine.Objects.Count(o => o.name == prefabName + "(Clone)");

    protected static MMF_Player Feedback() => new GameObject("Feedback").AddComponent<MMF_Player>();

    protected static ParticleSystem Particles(string name) => new GameObject(name).AddComponent<ParticleSystem>();

    protected static InventoryItem Item(string id, string description = "") =>
        new() { name = id, ItemID = id, ItemName = id, Description = description };

    protected static Inventory NewInventory(params string[] itemIDs)
    {
        var inventory = new GameObject("MainInventory") { tag = "Inventory" }.AddComponent<Inventory>();
        foreach (var id in itemIDs)
            inventory.AddItem(Item(id), 1);
        return inventory;
    }

    /// <summary>What picking an item does: it goes into the inventory, then the Pick event is raised.</summary>
    protected static void Pick(Inventory inventory, InventoryItem item)
    {
        inventory.AddItem(item, 1);
        MMInventoryEvent.Trigger(MMInventoryEventType.Pick, item);
    }
}

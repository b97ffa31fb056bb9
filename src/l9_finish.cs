using MoreMountains.Feedbacks;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;

public class l9_finish : MonoBehaviour, MMEventListener<MMGameEvent>
{
    [SerializeField] private Inventory playerInventory;
    private int spawnedCoins;
    [SerializeField] private TimerUI timerUI;
    [SerializeField] private GameObject speedFlag;
    [SerializeField] private MMF_Player completionFeedbacks;
    private bool gameOver;
    /// <summary>
    /// Runs once per level. Once gameOver is set, any later entry does nothing.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (gameOver)
                return;
            // Check if all coins are collected and timer hasn't run out
            if (!checkGameEndRequirements())
            {
                MMGameEvent.Trigger("KillPlayer");
                return;
            }
            completionFeedbacks.PlayFeedbacks();
            gameOver = true;
            Instantiate(speedFlag,transform.position,Quaternion.identity);
        }
    }

    private void Start()
    {
        // Coins still inactive here are not found by the tag search; they are counted again when
        // the run starts.
        spawnedCoins = GameObject.FindGameObjectsWithTag("Coin").Length;
    }

    private void OnEnable()
    {
        this.MMEventStartListening<MMGameEvent>();
    }

    private void OnDisable()
    {
        this.MMEventStopListening<MMGameEvent>();
    }

    public void OnMMEvent(MMGameEvent eventType)
    {
        // l9_timer enables the coins before it raises "TimerStart", so all of them are counted.
        if (eventType.EventName == "TimerStart")
            spawnedCoins = GameObject.FindGameObjectsWithTag("Coin").Length;
    }

    private bool checkGameEndRequirements()
    {
        // Coins are removed from the level and added to the player's inventory, make sure we count all in the inventory and any remaining in the scene
        int coinCount = playerInventory.InventoryContains("Coin").Count;
        // One inventory entry means the coins are stacked, so its Quantity is the real count.
        if (coinCount == 1)
        {
            var coinIndex = playerInventory.InventoryContains("Coin")[0];
            coinCount = playerInventory.Content[coinIndex].Quantity;
            
        }

        int remainingCoins = GameObject.FindGameObjectsWithTag("Coin").Length;
        // Fails only when coins remain and the count differs. Collecting 5 of 5 with none left
        // passes.
        if (remainingCoins != 0 && coinCount != spawnedCoins)
        {
            Debug.Log(string.Format("Wrong number of coins: Number:{0} Remaining: {1}",coinCount,remainingCoins));
            return false;
        }

        // Reaching the goal after the timer has stopped counts as a failure.
        if (!timerUI.timerRunning)
        {
            return false;
        }

        return true;
    }
}

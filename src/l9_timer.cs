/*
 * Starts the timed coin run when the player enters this trigger, enabling all listed coins before
 * raising "TimerStart". When a "TimerEnd" game event arrives, it raises "KillPlayer", which
 * LazerTurretRace answers by killing the player.
 */
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.SceneManagement;

public class l9_timer : MonoBehaviour, MMEventListener<MMGameEvent>
{
    private float timer;
    [SerializeField] GameObject EndGoal;
    
    private Health playerHealth;
    [SerializeField] private GameObject[] Coins;
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            foreach (var coin in Coins)
            {
                coin.SetActive(true);
            }

            playerHealth = other.GetComponent<Health>();
            // Raised on every entry, so walking through the trigger again makes listeners recount
            // the coins.
            MMGameEvent.Trigger("TimerStart");
        }
        
    }
    
    private void trigger_game_end()
    {
        MMGameEvent.Trigger("KillPlayer");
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
        if (eventType.EventName == "TimerEnd")
        {
            trigger_game_end();
        }
    }
}

/*
 * Kills the player with a laser effect, either when the player enters this trigger or when any
 * object raises the "KillPlayer" game event. Both paths end in RemoteKill, which spawns the laser
 * at the player, plays the muzzle particles and always kills.
 */
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

// Note this is part of a custom level

public class LazerTurretRace : MonoBehaviour, MMEventListener<MMGameEvent>
{
    [SerializeField] private ParticleSystem lazerTurretMuzzle;
    [SerializeField] private ParticleSystem lazer;
    private Health playerHealth;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerHealth = other.GetComponent<Health>();
            RemoteKill(playerHealth);
        }
    }

    // Doing it this way so it can be called externally
    public void RemoteKill(Health playerHealth)
    {
        Instantiate(lazer, playerHealth.transform.position, Quaternion.identity);
        lazerTurretMuzzle.Play();
        playerHealth.Kill();
    }
    void OnEnable()
    {
        this.MMEventStartListening<MMGameEvent>();
    }
    
    private void OnDisable()
    {
        this.MMEventStopListening<MMGameEvent>();
    }

    public void OnMMEvent(MMGameEvent eventType)
    {
        if (eventType.EventName == "KillPlayer")
        {
            // The event carries no target, so the Player-tagged object is found here; l9_timer and
            // l9_finish raise this event.
            Health playerHealth = GameObject.FindGameObjectWithTag("Player").GetComponent<Health>();
            RemoteKill(playerHealth);
        }
    }
}

/*
 * Fires a laser at the player either when the "fire_lazer" game event arrives or when the player
 * enters this trigger. Each shot finds the Player-tagged object, spawns the laser effect at its
 * position and plays the muzzle particles. The player is killed only when doesKill is set.
 */
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;


// Note this is part of a custom level
public class LazerTurret : MonoBehaviour, MMEventListener<MMGameEvent>
{
    [SerializeField] private ParticleSystem lazerTurretMuzzle;
    [SerializeField] private ParticleSystem lazer;
    private Health playerHealth;
    [SerializeField] private bool doesKill;
    private void OnEnable()
        {
            this.MMEventStartListening<MMGameEvent>();
        }
    
        private void OnDisable()
        {
            this.MMEventStopListening<MMGameEvent>();
        }

        private void FireLazer()
        {
            // The player is looked up again on every shot, so the event path works even if the
            // player never touched the trigger.
            playerHealth = GameObject.FindWithTag("Player").GetComponent<Health>();
            Instantiate(lazer, playerHealth.transform.position, Quaternion.identity);
            lazerTurretMuzzle.Play();
            if (doesKill)
            {
                playerHealth.Kill();
            }
        }
        public void OnMMEvent(MMGameEvent gameEvent)
        {
            if (gameEvent.EventName == "fire_lazer")
            {
                FireLazer();
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                FireLazer();
            }
        }
}

/*
 * Raises the "level_complete" game event whenever the player enters this trigger.
 */
using MoreMountains.Tools;
using UnityEngine;

public class l4_complete : MonoBehaviour
{

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            MMGameEvent.Trigger("level_complete");
        }
    }
  
}

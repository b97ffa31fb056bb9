/*
 * When the player enters this trigger, checks the assigned inventory for any item with ID "Fish".
 * If one is present, it plays the completion feedback, spawns the fish flag at this position,
 * hides the completion objects and shows the warning objects.
 */
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using MoreMountains.InventoryEngine;
using UnityEngine;

public class HasFish : MonoBehaviour
{
    [SerializeField] private Inventory inventory;
    private List<int> fishItems;
    [SerializeField] GameObject fishFlag;
    [SerializeField] GameObject[] completionObjects;
    [SerializeField] MMF_Player completedFeedback;
    [SerializeField] GameObject[] antiCheatWarnings;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (inventory == null)
            {
                Debug.LogError("Could not get player inventory");
                return;
            }
            // Holds the slot indexes of matching items; an empty list means there is no fish.
            fishItems = inventory.InventoryContains("Fish");
            if (fishItems.Count > 0)
            {
                completedFeedback.PlayFeedbacks();
                Instantiate(fishFlag,transform.position,Quaternion.identity);
                // No completion flag is kept, so each later entry with a fish in the inventory
                // repeats all of this and spawns another flag.
                foreach (var completionObject in completionObjects)
                {
                    completionObject.SetActive(false);
                }

                foreach (var warning in antiCheatWarnings)
                {
                    warning.SetActive(true);
                }
            }
            else
            {
                Debug.Log("No fish found :(");
            }
        }
    }
    
}

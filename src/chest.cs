/*
 * Opens the chest when the player holds at least one item with ID "Key": the chest object is
 * hidden, the completion feedback plays and the hidden flag is spawned at this position. Without a
 * key, only the fail feedback plays.
 */
using MoreMountains.Feedbacks;
using MoreMountains.InventoryEngine;
using UnityEngine;

public class chest : MonoBehaviour
{
    [SerializeField] private MoreMountains.InventoryEngine.Inventory playerInventory;
    [SerializeField] private GameObject hiddenFlag;
    [SerializeField] private GameObject chestObj;
    [SerializeField] private MMF_Player failFeedbacks;
    [SerializeField] private MMF_Player completionFeedbacks;

    // Should be called from an UI button
    public void OpenChest()
    {
        if (playerInventory.InventoryContains("Key").Count < 1)
        {
            failFeedbacks.PlayFeedbacks();
            return;
        }
        chestObj.SetActive(false);
        completionFeedbacks.PlayFeedbacks();
        Instantiate(hiddenFlag,transform.position,Quaternion.identity);
    }
}

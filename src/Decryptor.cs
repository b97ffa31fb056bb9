/*
 * Listens for inventory pick and select events on items whose name contains "Flag". When this
 * object has been rotated, it replaces the description of the stored inventory copy with a
 * decryption of the event item's description. The key is the string form of this object's local
 * rotation quaternion, so the result depends on how the object is turned when the event arrives.
 */
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;

public class Decryptor : MonoBehaviour, MMEventListener<MMInventoryEvent>
{
    public void OnMMEvent(MMInventoryEvent eventType)
    {
        
        if(eventType.InventoryEventType != MMInventoryEventType.Pick &&  eventType.InventoryEventType != MMInventoryEventType.Select)
                return;
        if (eventType.EventItem == null)
            return;
        if (!eventType.EventItem.ItemName.Contains("Flag"))
            return;
        InventoryItem item = eventType.EventItem;
        // The picked item's name is stored in item.ItemName.
        
        replaceFlag(item);
    }

    private void replaceFlag(InventoryItem item)
    {
        Inventory playerInventory = GameObject.FindGameObjectWithTag("Inventory")
            .GetComponent<MoreMountains.InventoryEngine.Inventory>();
        string encryptedDescription =item.Description;

        // A quaternion y component of exactly zero counts as unrotated and leaves the item
        // untouched.
        if (transform.localRotation.y == 0)
        {
            return;
        }
        if(playerInventory.InventoryContains(item.ItemID).Count <= 0)
            return;
        // InventoryContains returns slot indexes, and only the first matching slot is updated.
        int itemIndex = playerInventory.InventoryContains(item.ItemID)[0];
        var storedItem = playerInventory.Content[itemIndex];
        if(storedItem.Description.Contains("GHCTF{")) // Decrypted already!
            return;
        
        storedItem.Description = Encryption.Base64Decode(encryptedDescription,transform.localRotation.ToString());
    }

    private void OnEnable()
    {
        this.MMEventStartListening<MMInventoryEvent>();
    }
    
    private void OnDisable()
    {
        this.MMEventStopListening<MMInventoryEvent>();
    }
}

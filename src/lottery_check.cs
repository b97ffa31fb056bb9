/*
 * Plays the completion feedback whenever an item whose Unity object name contains "Flag" is picked
 * up. Only Pick events count; select and other inventory events are ignored.
 */
using MoreMountains.Feedbacks;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;

public class lottery_check : MonoBehaviour, MMEventListener<MMInventoryEvent>
{
    [SerializeField] MMF_Player completionMMF;
    public void OnMMEvent(MMInventoryEvent inventoryEvent)
    {
        if (inventoryEvent.InventoryEventType != MMInventoryEventType.Pick)
            return;
        // Matches the Unity object name rather than ItemName, which is what Decryptor checks.
        if (inventoryEvent.EventItem.name.Contains("Flag"))
        {
            completionMMF.PlayFeedbacks();
        }
    }

    private void OnEnable()
    {
        this.MMEventStartListening<MMInventoryEvent>();
    }
    
    private void OnDisable()
    {
        this.MMEventStopListening<MMInventoryEvent>();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

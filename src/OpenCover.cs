using MoreMountains.Tools;
using UnityEngine;

public class OpenCover : MonoBehaviour, MMEventListener<MMGameEvent>
{
    [SerializeField]
    GameObject holeCover;
    /// <summary>
    /// Rotates the cover by 120 degrees on each "level_complete", so repeated events keep turning
    /// it.
    /// </summary>
    public void OnMMEvent(MMGameEvent eventType)
    {
        if (eventType.EventName == "level_complete")
        {
            // Small cover over hole that exits level reduces collision issues on exit. Open cover when levelw complete
            holeCover.transform.Rotate(120f, 0f, 0f); 
        }
        
    }
    private void OnEnable()
    {
        this.MMEventStartListening<MMGameEvent>();
    }
    
    private void OnDisable()
    {
        this.MMEventStopListening<MMGameEvent>();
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

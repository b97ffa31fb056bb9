/*
 * Points a Cinemachine virtual camera at the player once TopDownEngine reports that spawning is
 * complete, setting both Follow and LookAt to the Player-tagged object's transform. Subscription
 * follows OnEnable and OnDisable, so the camera is retargeted only while this component is
 * enabled.
 */
using Cinemachine;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class LevelStartCamera : MonoBehaviour, MMEventListener<TopDownEngineEvent>
{

    [SerializeField]
    CinemachineVirtualCamera cinemachineVirtualCamera;
    GameObject player;
    
    public void OnMMEvent(TopDownEngineEvent eventType)
    {
        // The player is searched for only after SpawnComplete; if no Player-tagged object is
        // found, an error is logged instead.
        if (eventType.EventType != TopDownEngineEventTypes.SpawnComplete)
        {
            return;
        }
        player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            cinemachineVirtualCamera.Follow = player.transform;
            cinemachineVirtualCamera.LookAt = player.transform;
        }
        else
        {
            Debug.LogError("No player found for camera");
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnEnable()
    {
        this.MMEventStartListening<TopDownEngineEvent>();
    }

    private void OnDisable()
    {
        this.MMEventStopListening<TopDownEngineEvent>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

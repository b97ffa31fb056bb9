/*
 * Runs a timed whack-a-mole round that starts when the player enters this trigger while no round
 * is active. A coroutine spawns a mole at a random spawn point every spawnInterval seconds, and
 * each mole is destroyed after three seconds. Meanwhile, Update counts the timer down from
 * gameTime, and "MoleKill" game events raise killCount. When time runs out, EndGame stops spawning
 * and CheckWin compares kills with spawns, spawning the flag on a match and otherwise killing the
 * player.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;
using Debug = UnityEngine.Debug;

// Custom scripting filtered through MMTools to work with feedbacks for the custom level
public class wackamole : MonoBehaviour, MMEventListener<MMGameEvent>
{
    [SerializeField] private GameObject molePrefab;
    [SerializeField] private GameObject[] SpawnPoints;
    [SerializeField] private float spawnInterval = 1f;
    [SerializeField] private float yOffsetSpawner = 0;
    [SerializeField] private float gameTime = 10f;
    /// <summary>
    /// Added to every spawn point position, so moles appear at +5 x, +1.5 y and -1 z from the
    /// point.
    /// </summary>
    private Vector3 offsetVector = new Vector3(5f,1.5f,-1f);
    private float timer;
    private bool gameActive;
    private int killCount;
    private int spawnCount;
    [SerializeField] GameObject moleFlag;
    [SerializeField] MMF_Player completionFeedback;
    private Health playerHealth;
    [SerializeField] MMF_Player shootingFeedback;
    void BeginWackamole()
    {
        gameActive = true;
        timer = gameTime;
        killCount = 0;
        spawnCount = 0;
        
        StartCoroutine(SpawnMoles());
    }
    IEnumerator SpawnMoles()
    {
        // Spawns before the first wait, so a round always has at least one mole unless there are
        // no spawn points.
        while (gameActive)
        {
            SpawnMole();
            
            yield return new WaitForSeconds(spawnInterval);
        }
    }

    void SpawnMole()
    {
        if (SpawnPoints.Length == 0) return;

        // Select a random spawn point
        int randomIndex = Random.Range(0, SpawnPoints.Length);
        Vector3 spawnPos = SpawnPoints[randomIndex].transform.position + offsetVector;
            

        // Instantiate the mole at the spawn point
        GameObject mole = Instantiate(molePrefab, spawnPos,Quaternion.identity);
        spawnCount++;
        // Destroy the mole after some time if not hit
        Destroy(mole, 3f);
    }

    private void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("Player"))
        {
            playerHealth = other.GetComponent<Health>();
            // Re-entering during a round only refreshes playerHealth.
            if(!gameActive)
                BeginWackamole();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (gameActive)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                EndGame();
            }
        }
    }


    // When wackamole ends, check if the player won
    private void EndGame()
    {
        gameActive = false;
        // Stopping the spawn coroutine before counting means spawnCount is final when CheckWin
        // reads it.
        StopAllCoroutines();
        CheckWin();
    }
    private void OnEnable()
    {
        this.MMEventStartListening<MMGameEvent>();
    }
    
    private void OnDisable()
    {
        this.MMEventStopListening<MMGameEvent>();
    }

    bool CheckWin()
    {
        UnityEngine.Debug.Log(string.Format("{0}:{1}", spawnCount, killCount));
        // Every spawned mole must be killed: 10 spawned with 10 kills wins, 10 spawned with 9
        // kills loses, and a round with zero spawns always loses.
        if (spawnCount == killCount && spawnCount != 0)
        {
            completionFeedback.PlayFeedbacks();
            Instantiate(moleFlag, transform.position,Quaternion.identity);
            return true;
        }
        shootingFeedback.PlayFeedbacks();
        StartCoroutine(WaitDelay(0.5f));
        playerHealth.Kill();
        return false;
    }

    IEnumerator WaitDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
    }

    public void OnMMEvent(MMGameEvent eventType)
    {
        if (eventType.EventName == "MoleKill")
        {
            killCount++;
        }
    }
}

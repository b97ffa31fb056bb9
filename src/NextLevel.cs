/*
 * When the player enters this trigger, loads the next scene in build order after TransitionDelay
 * seconds, unless the current scene is the last one. The exit hole's mesh collider is switched off
 * first so that it stops colliding during the wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NextLevel : MonoBehaviour
{
    [SerializeField] private GameObject exitHole;
    [SerializeField] private int TransitionDelay;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            int currentSceneIndex = SceneManager.GetActiveScene().buildIndex;
            
            // With five scenes, indexed 0 to 4, index 4 only logs a message, while index 2 loads
            // index 3.
            if (currentSceneIndex != (SceneManager.sceneCountInBuildSettings - 1))
            {
                
                // Disable exit hole collider
                MeshCollider collider = exitHole.GetComponent<MeshCollider>();
                if (collider != null)
                {
                    collider.enabled = false;
                }
                else
                {
                    Debug.LogError("Exit collider not found...");
                }
                StartCoroutine(DelayTransition(currentSceneIndex));
                
            }
            else
            {
                Debug.Log("No more levels to load...");
            }
        }
    }

    IEnumerator DelayTransition(int currentSceneIndex)
    {
        yield return new WaitForSeconds(TransitionDelay);
        SceneManager.LoadScene(currentSceneIndex + 1);
    }
}

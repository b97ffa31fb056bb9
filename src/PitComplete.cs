/*
 * Plays the completion feedback and spawns the pit flag the first time the player enters this
 * trigger; completed blocks every later entry.
 */
using MoreMountains.Feedbacks;
using UnityEngine;

public class PitComplete : MonoBehaviour
{
    [SerializeField] GameObject pitflag;
    [SerializeField] private MMF_Player completionFeedbacks;

    private bool completed;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !completed)
        {
            completionFeedbacks.PlayFeedbacks();
            Instantiate(pitflag,transform.position,Quaternion.identity);
            completed = true;
        }
    }
}

/*
 * Kills any Player- or Enemy-tagged object that enters this trigger through its TopDownEngine
 * Health component; objects without one are logged and left alone.
 */
using MoreMountains.TopDownEngine;
using UnityEngine;

public class KillFloor : MonoBehaviour
{
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") || other.CompareTag("Enemy"))
        {
            Health health = other.GetComponent<Health>();
            if (health == null)
            {
                Debug.LogWarning(string.Format("Cannot find health of object that fell through floor {0}", other));
                return;
            }

            health.Kill();
        }
    }
}

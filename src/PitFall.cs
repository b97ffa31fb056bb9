using UnityEngine;

public class PitFall : MonoBehaviour
{
    [SerializeField] GameObject floor;
    [SerializeField] GameObject floor2;
    [SerializeField] GameObject[] pitObjects;
    [SerializeField] GameObject flag;
    // Start is called before the first frame update
    void Start()
    {
        // Pits start hidden and appear only when the player enters.
        foreach (var pit in pitObjects)
        {
            pit.SetActive(false);
        }
    }

    // Pit will cause bind quest level to become more difficult
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            floor.SetActive(false);
            floor2.SetActive(false);
            foreach (var pit in pitObjects)
            {
                pit.SetActive(true);
            }

            Destroy(flag);
        }
    }
}

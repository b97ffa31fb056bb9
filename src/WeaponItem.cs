using MoreMountains.InventoryEngine;
using UnityEngine;

public class WeaponItem : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

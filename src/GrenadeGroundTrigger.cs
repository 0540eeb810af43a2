/*
 * Trigger volume that sends OnGrenadeGroundHit to colliders named as grenades, mines or Molotovs,
 * but only unparented ones, so objects still attached under another transform are ignored.
 */
using UnityEngine;

public class GrenadeGroundTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {

        if (other.name.Contains("Grenade") || other.name.Contains("Mine") || other.name.Contains("Molotov"))
        {
            if (other.transform.parent == null)
            {
                other.SendMessage("OnGrenadeGroundHit");
            }
        }


    }
    private void Awake()
    {

    }
    private void Start()
    {

    }
    void Update()
    {

    }
}

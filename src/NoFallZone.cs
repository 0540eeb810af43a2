/*
 * Trigger volume that notifies colliders on entering it with OnNoFallZoneEnter messages and on
 * leaving it with OnNoFallZoneExit, both sent to the other object.
 */
using UnityEngine;

public class NoFallZone : MonoBehaviour
{


    void OnTriggerEnter(Collider other)
    {
        other.SendMessage("OnNoFallZoneEnter", SendMessageOptions.DontRequireReceiver);
        other.SendMessage("OnNoFallZoneEnter");
    }
    void OnTriggerExit(Collider other)
    {
        other.SendMessage("OnNoFallZoneExit", SendMessageOptions.DontRequireReceiver);
    }

    void Awake()
    {

    }
    void Start()
    {


    }

    void Update()
    {

    }
}

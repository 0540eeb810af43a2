/*
 * Receives hits on the ground surface: flamethrower hits broadcast OnNewFlamePool with the hit
 * point to the level, and other weapon types do nothing.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{

    void OnNotifyHit(MovelistManager.HitData hitData)
    {

        if (hitData.weaponType == WeaponsManager.WeaponTypes.Flamethrower)
        {
            LevelRoot.Instance.BroadcastMessage("OnNewFlamePool", hitData.hitPos);
        }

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

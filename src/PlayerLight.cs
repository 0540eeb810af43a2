/*
 * Switches the tagged player light on at each confirmed shot, except grenades and mines, and
 * switches it off 0.2 s after the first confirm.
 */
using UnityEngine;

public class PlayerLight : MonoBehaviour
{
    protected GameObject light;
    protected float enabledTime = -1.0f;
	
    void OnConfirmShoot(WeaponsManager.WeaponTypes weaponType)
    {
        if (weaponType == WeaponsManager.WeaponTypes.Grenades || weaponType == WeaponsManager.WeaponTypes.Mines)
            return;
        light.active = true;
		
		// Only the first confirm starts the timer, so repeated shots do not extend the flash.
		if (enabledTime < 0.0f)
        	enabledTime = TimeManager.Instance.MasterSource.TotalTime;
    }

	void Awake()
    {
        light = GameObject.FindGameObjectWithTag("PlayerLight");
        light.active = false;
	}

    void Start()
    {
    }

	void Update()
	{
		float totalTime = TimeManager.Instance.MasterSource.TotalTime;
		if (enabledTime > 0.0f && totalTime - enabledTime > 0.2f)
		{
            enabledTime = -1.0f;
            light.active = false;
		}
	}
}

/*
 * Runs the player's weapons, each a child object named after its WeaponTypes value; Select makes
 * the named child the only active one and refills its ammo. Shot requests come in as messages, and
 * the alien blaster charges until the button is released. Shoot messages both the weapon and the
 * parent object, and counts ammo down for every weapon except the pistol. When a weapon runs
 * empty, Update swaps back to the pistol after a delay measured on the master clock.
 */
using UnityEngine;

public class WeaponsManager : MonoBehaviour
{
	// the names are the interface's frame labels
	public enum WeaponTypes { Pistol, Bazooka, Shotgun, Uzi, Grenades, Mines, Molotov, Flamethrower, FrostCannon, MaxWeaponTypes, AlienBlaster, BossBomb, None }

	/// <summary>
	/// Cast to int, these are slot numbers; any slot up to PrimaryWeapon gives the pistol.
	/// </summary>
	public enum HandSlot { Ax, PrimaryWeapon }

	[System.Serializable]
	public class WeaponData
	{
		public WeaponTypes weaponType;
		public float damage;
		public float radius;
		public float pushForce;
		public int maxAmmo;
	}

	public WeaponData[] weaponDatas;			// one for each weapon child, which is named after its type
	public WeaponTypes[] bonusWeapons;			// what OnSwapWeapon gives for the slots 2, 3, ...
	public float burnDamage = 4f;
	public float alienBlasterChargeTime = 1.5f;	// how long the blaster charges to its biggest shot
	public float emptyWeaponSwapDelay = 1f;		// the last grenade leaves the hand before the pistol comes back

	protected WeaponData currentWeaponData;
	protected GameObject currentWeapon;
	protected int ammo;
	/// <summary>
	/// -1 means no charge is under way; otherwise it holds the master TotalTime when charging
	/// began.
	/// </summary>
	protected float alienBlasterStartTime = -1f;
	protected float lastAlienBlasterScale;
	protected Vector3 alienBlasterTarget;
	/// <summary>
	/// -1 means no swap back is pending; otherwise it holds the master TotalTime at which Update
	/// returns to the pistol.
	/// </summary>
	protected float swapBackTime = -1f;
	protected GameObject interfaceObj;

	public WeaponData CurrentWeaponData {
		get { return currentWeaponData; }
	}

	public float LastAlienBlasterScale {
		get { return lastAlienBlasterScale; }
	}

	public float BurnDamage {
		get { return burnDamage; }
	}

	public bool IsAlienBlasting()
	{
		return alienBlasterStartTime > 0f;
	}

	void Awake()
	{
		interfaceObj = GameObject.FindGameObjectWithTag("Interface");
		Select(WeaponTypes.Pistol);
	}

	void Update()
	{
		if (swapBackTime > 0f && TimeManager.Instance.MasterSource.TotalTime >= swapBackTime)
		{
			swapBackTime = -1f;
			OnSwapWeapon((int)HandSlot.PrimaryWeapon);
		}
	}

	void OnInitSession()
	{
		alienBlasterStartTime = -1f;
		swapBackTime = -1f;
		// Clears any charge or pending swap first, so a new session starts with the pistol and
		// nothing left over.
		OnSwapWeapon((int)HandSlot.PrimaryWeapon);
	}

	// 0 and 1 are the hands' own weapon, 2 and on the bonus weapons
	void OnSwapWeapon(int slot)
	{
		// Slot 3 gives bonusWeapons[1]; a slot past the array's end throws.
		WeaponTypes type = slot <= (int)HandSlot.PrimaryWeapon ? WeaponTypes.Pistol : bonusWeapons[slot - 2];
		Select(type);
		alienBlasterStartTime = -1f;

		// Only the types listed before MaxWeaponTypes have a level in the player data;
		// AlienBlaster and BossBomb always get level 1.
		int level = (int)type < (int)WeaponTypes.MaxWeaponTypes ? interfaceObj.GetComponent<AS2_Interface>().PlayerData.GetWeaponLevel(type) : 1;
		currentWeapon.BroadcastMessage("OnAttachedToPlayer", SendMessageOptions.DontRequireReceiver);
		currentWeapon.BroadcastMessage("ScaleWeaponBasedOnLevel", level, SendMessageOptions.DontRequireReceiver);
		interfaceObj.SendMessage("SwapInterfaceWeapon");
	}

	protected void Select(WeaponTypes type)
	{
		foreach (WeaponData data in weaponDatas)
		{
			if (data.weaponType == type)
				currentWeaponData = data;
		}
		foreach (Transform child in transform)
		{
			child.gameObject.SetActiveRecursively(child.name == type.ToString());
			if (child.name == type.ToString())
				currentWeapon = child.gameObject;
		}
		// Ammo refills on every Select, including the automatic return to the pistol.
		ammo = currentWeaponData.maxAmmo;
	}

	void OnShootRequest(Vector3 targetPos)
	{
		// The pistol fires whatever its ammo count.
		if (ammo <= 0 && currentWeaponData.weaponType != WeaponTypes.Pistol)
			return;

		if (currentWeaponData.weaponType == WeaponTypes.AlienBlaster)
		{
			alienBlasterTarget = targetPos;
			// Further requests while charging only move the target; the charge keeps its original
			// start time.
			if (!IsAlienBlasting())
			{
				alienBlasterStartTime = TimeManager.Instance.MasterSource.TotalTime;
				transform.parent.SendMessage("OnStartAlienBlaster");
			}
			return;
		}

		Shoot(targetPos);
	}

	// the blaster shoots when the button is released, bigger the longer it charged
	void OnMouseRelease()
	{
		if (!IsAlienBlasting())
			return;

		float charge = TimeManager.Instance.MasterSource.TotalTime - alienBlasterStartTime;
		// Charging 0.75 s with a charge time of 1.5 gives a scale of 0.5; anything past 1.5 s is
		// clamped to 1.
		lastAlienBlasterScale = Mathf.Clamp01(charge / alienBlasterChargeTime);
		alienBlasterStartTime = -1f;
		Shoot(alienBlasterTarget);
	}

	protected void Shoot(Vector3 targetPos)
	{
		currentWeapon.SendMessage("OnShoot", targetPos);
		transform.parent.SendMessage("OnShoot");

		if (currentWeaponData.weaponType == WeaponTypes.Pistol)
			return;

		interfaceObj.SendMessage("UpdateInterfaceAmmo", ammo);
		ammo--;
		if (ammo <= 0)
			swapBackTime = TimeManager.Instance.MasterSource.TotalTime + emptyWeaponSwapDelay;
	}
}

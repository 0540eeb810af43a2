/*
 * Turns shake requests into shake parameters for the main camera. Each shake type is looked up in
 * the shakes table set in the Inspector. A fixed shake sends a copy of the table entry unchanged.
 * A relative shake scales the noise down with the distance between the player and the shake origin
 * on the ground plane, and reaches zero at relativeShakesRadius.
 */
using UnityEngine;

[AddComponentMenu("SaloonBrawl_2/Camera/CameraShakeManager")]
public class CameraShakeManager : MonoBehaviour 
{
	/// <summary>
	/// Wraps a shake type and origin in one object so that both travel as a single message
	/// argument.
	/// </summary>
	public class RelativeShakeMessageData
	{
		public ShakeType shakeType;
		public Vector3 shakeOrigin;

		public RelativeShakeMessageData(ShakeType type, Vector3 origin)
		{
			shakeType = type;
			shakeOrigin = origin;
		}
	}

	public enum ShakeType
	{
		Shotgun,
		Explosion,
		ExplosionBig,
		Pistol,
		PlayerIsHitByPunch,
		BlockedPunch,
		PlayerOnGround,
		PlayerPunchedEnemy,
		PlayerPunchedEnemyStrong,
		HitByBigObject,
		HitBySmallOBject,
		ObjectCrashedBig,
		BigBossShake,
		ObjectCrashedSmall
	}

	[System.Serializable]
	public class Shake
	{
		public ShakeType type;
		public FollowCharacter.ShakeData data;
	}

	public Shake[] shakes;	
	public float relativeShakesRadius;

	protected GameObject camera;
	protected GameObject player;
	
	void Awake()
	{
		camera = GameObject.FindGameObjectWithTag("MainCamera");
		player = GameObject.FindGameObjectWithTag("Player");
	}

	void OnGemExplosion()
	{
		// Gem explosions always use the HitByBigObject entry.
		OnCameraFixedShake(ShakeType.HitByBigObject);
	}

	protected void OnCameraFixedShake(ShakeType type)
	{
		FollowCharacter.ShakeData data = GetShakeDataForType(type);
		// Sends a new copy, so the receiver cannot change the table entry.
		camera.SendMessage("StartShakeCamera", new FollowCharacter.ShakeData(data.duration, data.noise, data.smoothTime));
	}
	
	protected void OnCameraRelativeShake(RelativeShakeMessageData msgData)
	{
		FollowCharacter.ShakeData data = GetShakeDataForType(msgData.shakeType);
		// Distance ignores height: only the X and Z coordinates are compared.
		float distance = Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.z), 
										  new Vector2(msgData.shakeOrigin.x, msgData.shakeOrigin.z));

		camera.SendMessage("StartShakeCamera", ReduceShakeOnDistance(data, distance));
	}

	protected FollowCharacter.ShakeData GetShakeDataForType(ShakeType type)
	{		
		// Returns the first matching entry. An unmatched type triggers an assert and returns null.
		for(int i = 0; i < shakes.Length; ++i)
		{
			if(type == shakes[i].type)
			{
				return shakes[i].data;
			}
		}

		DALTETEC.Core.Asserts.Assert(false, "No ShakeData is defined for shake type: " + type);
		return null;
	}

	protected FollowCharacter.ShakeData ReduceShakeOnDistance(FollowCharacter.ShakeData shakeData, float distance)
	{
		// Copies the entry before scaling, so the shared table data stays unchanged.
		FollowCharacter.ShakeData reducedData = new FollowCharacter.ShakeData(shakeData.duration, shakeData.noise, shakeData.smoothTime);
		reducedData.noise *= GetLinearReduceFactor(distance);
		
		return reducedData;
	}

	protected float GetLinearReduceFactor(float distance)
	{
		// With a radius of 0 or less, every distance returns 0 here, so the division below is
		// never reached.
		if(distance >= relativeShakesRadius)
		{
			return 0.0f;
		}

		// Linear falloff. With a radius of 20, a shake 5 units away keeps 75% of its noise.
		return 1.0f - distance / relativeShakesRadius;
	}

	protected float GetExponentialReduceFactor(float basis, float distance)
	{
		// Exponential falloff. With basis 2 and distance 3, this gives 0.125.
		return Mathf.Pow(basis, -distance);
	}
}

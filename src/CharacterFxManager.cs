/*
 * Keeps pools of pre-instantiated particle systems, grouped by effect name, and plays a free one
 * on request at a character's attachment point. Start fills every pool through InitCache.
 * PlayCharacterFx borrows an inactive instance by activating it. Update deactivates instances
 * whose particles have all finished, which returns them to the pool. Several entries may share a
 * name, and when one has no free instance the next matching entry is tried.
 */
using UnityEngine;
using System;
using DALTETEC.Core;

[AddComponentMenu("AfterSunset_2/CharacterFxManager")]

public class CharacterFxManager : MonoBehaviour {

	public CharacterHitFx[] list;
	
	public enum HitFxSpawnPoint
	{
		Head,
		LeftHand,
		RightHand,
		Back,
	}

	[System.Serializable]
	public class CharacterHitFx {
		public String			name;
		public HitFxSpawnPoint	spawnPoint;
		public Vector3			offset;
		public Vector3			cameraOffset;
		public ParticleSystem[]	fxList;
		public int				cacheCount;
		
		protected ParticleSystem[]	cache;
		
		public void	InitCache () {
			// Two prefabs with cacheCount 3 give six instances, kept across scene loads and
			// started inactive so GetFreeFx treats them as free.
			cache		= new ParticleSystem[fxList.Length * cacheCount];
			int	rank	= 0;
			foreach (ParticleSystem ps in fxList)
				for (int cacheRank = 0; cacheRank < cacheCount; cacheRank++) {
					ParticleSystem instance = cache[rank++] = GameObject.Instantiate(ps) as ParticleSystem;
					DontDestroyOnLoad(instance.gameObject);
					instance.gameObject.SetActiveRecursively(false);
				}
				
			if (fxList.Length > 1)
				CoreUtils.Shuffle(cache, new System.Random());
		}
		
		public ParticleSystem	GetFreeFx () {
			int	cacheLength	= cache.Length;
			int	cacheRank	= UnityEngine.Random.Range (0, cacheLength);
			int	i		= 0;
			
			// Starts at a random slot and walks forward with wrap-around: with four slots and a
			// start of 2 it checks 2, 3, 0, 1, and returns null when all are active.
			for (;cache[(cacheRank+i)%cacheLength].gameObject.active && i < cacheLength;i++) {}
			
			if (i < cacheLength)
				return cache[(cacheRank+i)%cacheLength];
			else
				return null;
		}
		
		public void	DisableDeadFx () {
			foreach (ParticleSystem ps in cache)
				if (ps.gameObject.active && !ps.IsAlive(true))
					ps.gameObject.SetActiveRecursively(false);
		}
	}
	
	public bool	PlayCharacterFx (Character actor, CharacterFx actorFx, string name) {
		foreach (CharacterHitFx hitFx in list)
			if (hitFx.name.Equals(name)) {
				ParticleSystem fx = hitFx.GetFreeFx();
				if (null == fx)
					continue;
				
				Transform	spawnTransf = null;
				switch (hitFx.spawnPoint)
				{
				case HitFxSpawnPoint.Head:
					spawnTransf = actorFx.head;
					break;
				case HitFxSpawnPoint.LeftHand:
					spawnTransf = actorFx.leftHand;
					break;
				case HitFxSpawnPoint.RightHand:
					spawnTransf = actorFx.rightHand;
					break;
				case HitFxSpawnPoint.Back:
					spawnTransf = actorFx.back;
					break;
				}
				
				// Returns false here without trying later entries; the fetched instance was never
				// activated, so it stays free.
				if (null == spawnTransf) {
					Debug.Log("NODE NOT FOUND: \""+hitFx.spawnPoint+"\" ("+actor.name+")");
					return false;
				}
				
				fx.gameObject.SetActiveRecursively(true);
				// The offset is applied in the spawn transform's local space, while cameraOffset
				// is turned into world space by the main camera's orientation.
				fx.transform.position	= spawnTransf.TransformPoint(hitFx.offset) + Camera.main.transform.TransformDirection(hitFx.cameraOffset);
				fx.transform.localRotation	= Quaternion.Euler(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f));
				fx.Clear();
				fx.playbackSpeed	= 1f;
				fx.time			= 0f;
				fx.Play(true);
				return true;
			}
		
		return false;
	}
	
	
	
	private void	Start () {
		foreach (CharacterHitFx hitFx in list)
			hitFx.InitCache();
	}
	
	private	void	Update () {
		foreach (CharacterHitFx hitFx in list)
			hitFx.DisableDeadFx();
	}
}

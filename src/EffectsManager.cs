/*
 * Spawns one-shot effect prefabs at world positions in answer to gameplay messages. Each handler
 * picks an FxType, adjusts the position where needed and calls PlayFx. PlayFx looks up the prefab
 * through GetEffect, instantiates it and destroys it five seconds later. Effects are not pooled,
 * so every call creates a new object.
 */
using UnityEngine;

public class EffectsManager : MonoBehaviour
{
	public enum FxType
	{
		Explosion,
		ZombieDeath,
		ZombieDeathExploder,
		BossBombGround,
		AxeExplosion,
		ExploderExplosion,
		IceExplosion,
		ObjectHit,
		FrozenHit,
		FrozenMelt,
		GemExplosion,
		TeleportFX,
		Dust,
		Wood_little,
		Wood_big,
		Bottle,
		Rage_aura,
		Bonus_money,
		Bnus_medKit
	}

	public GameObject explosion;
	public GameObject zombieDeath;
	public GameObject zombieDeathExploder;
	public GameObject bossBombGround;
	public GameObject axeExplosion;
	public GameObject objectHit;
	public GameObject exploderExplosion;
	public GameObject frozenHit;
	public GameObject frozenMelt;
	public GameObject iceExplosion;
	public GameObject gemExplosion;
	public GameObject teleportFX;
	public GameObject wood_little;
	public GameObject wood_big;
	public GameObject bottle;
	public GameObject dust;
	public GameObject rage_aura;
	public GameObject bonus_money;
	public GameObject bonus_medKit;

	/// <summary>
	/// Returns the prefab field that matches the type; a null field is passed back as is, and
	/// PlayFx then plays nothing.
	/// </summary>
	public GameObject GetEffect (FxType type)
	{
		GameObject res;
		switch (type)
		{
		case FxType.Explosion:
			res = explosion;
			break;
		case FxType.ZombieDeath:
			res = zombieDeath;
			break;
		case FxType.ZombieDeathExploder:
			res = zombieDeathExploder;
			break;
		case FxType.BossBombGround:
			res = bossBombGround;
			break;
		case FxType.AxeExplosion:
			res = axeExplosion;
			break;
		case FxType.ExploderExplosion:
			res = exploderExplosion;
			break;
		case FxType.IceExplosion:
			res = iceExplosion;
			break;
		case FxType.ObjectHit:
			res = objectHit;
			break;
		case FxType.FrozenHit:
			res = frozenHit;
			break;
		case FxType.FrozenMelt:
			res = frozenMelt;
			break;
		case FxType.GemExplosion:
			res = gemExplosion;
			break;
		case FxType.TeleportFX:
			res = teleportFX;
			break;
		case FxType.Dust:
			res = dust;
			break;
		case FxType.Bottle:
			res = bottle;
			break;
		case FxType.Wood_big:
			res = wood_big;
			break;
		case FxType.Wood_little:
			res = wood_little;
			break;
		case FxType.Rage_aura:
			res = rage_aura;
			break;
		case FxType.Bonus_money:
			res = bonus_money;
			break;
		case FxType.Bnus_medKit:
			res = bonus_medKit;
		break;
		// Reached only by an integer cast outside the enum's members, which then falls back to
		// wood_little.
		default:
			res = wood_little;
			break;
		}
		return res;
	}
	
	/// <summary>
	/// Pairs an effect type with its world spawn position for PlayFx.
	/// </summary>
	public struct FxParams
	{
		public FxType	type;
		public Vector3	position;

		public	FxParams (FxType t, Vector3 p)
		{
			type		= t;
			position	= p;
		}
	}

	private void	OnExplosion (Vector3 expPos)
	{
		FxParams prms = new FxParams(FxType.Explosion, expPos);
		PlayFx(prms);
	}

	/// <summary>
	/// Reuses the ObjectHit prefab rather than a separate shield prefab.
	/// </summary>
	private void	OnShieldEffect (Vector3 expPos)
	{
		FxParams prms = new FxParams(FxType.ObjectHit, expPos);
		PlayFx(prms);
	}
	
	private void	OnExploderExplosion (Vector3 expPos)
	{
		FxParams prms = new FxParams(FxType.ExploderExplosion, expPos);
		PlayFx(prms);
	}

	private void OnGemExplosion (Vector3 expPos)
	{
		FxParams prms = new FxParams(FxType.GemExplosion, expPos);
		PlayFx(prms);
	}
	
	private void	OnTeleportFX (Vector3 teleportPos)
	{
		FxParams prms = new FxParams(FxType.TeleportFX, teleportPos + new Vector3(0f, 0.5f, 0f));
		PlayFx(prms);
	}

	private void OnBossBombGround (Vector3 expPos)
	{
		// Flattened to height 0, so a bomb at y 2.3 still spawns its effect at y 0.
		expPos.y		= 0;
		FxParams prms	= new FxParams(FxType.BossBombGround, expPos);
		PlayFx(prms);
	}

	private void	OnAxeExplosion (Vector3 expPos)
	{
		FxParams prms = new FxParams(FxType.AxeExplosion, expPos);
		PlayFx(prms);
	}

	private void	OnObjectHitEffect (Vector3 hitPos)
	{
		FxParams prms = new FxParams(FxType.ObjectHit, hitPos);
		PlayFx(prms);
	}

	private void	OnFrozenHitEffect (Vector3 hitPos)
	{
		FxParams prms = new FxParams(FxType.FrozenHit, hitPos);
		PlayFx(prms);
	}
	
	/// <summary>
	/// Only two heights result: a position at y 0.8 is moved to 0.009 and one at y 2 to 3.86, while
	/// x and z are kept.
	/// </summary>
	private void OnIceWaterPool (Vector3 poolPos)
	{
		// Snap to water height
		if (poolPos.y <= 1f)
			poolPos.y = 0.009f;
		else
			poolPos.y = 3.86f;
		
		FxParams prms = new FxParams(FxType.FrozenMelt, poolPos);
		PlayFx(prms);
	}

	private void	OnNotifyDeath (Character deadChar)
	{
		// Climbing deaths are skipped unless frozen, and the human player never gets a death
		// effect here; a frozen climber still plays IceExplosion.
		if (((deadChar.IsClimbing || deadChar.WasClimbing) && !deadChar.IsDeadFrozen) || deadChar.IsHumanPlayer)
			return;

		FxParams		prms;

		// Frozen is checked first, so a frozen Exploder uses IceExplosion; the plain death effect
		// sits half a unit behind the character and 0.009 above it.
		if (deadChar.IsDeadFrozen)
			prms	= new FxParams(FxType.IceExplosion, deadChar.transform.position);
		else if (deadChar.characterClass == Character.CharacterClasses.Exploder)
			prms	= new FxParams(FxType.ZombieDeathExploder, deadChar.transform.position);
		else
			prms	= new FxParams(FxType.ZombieDeath, deadChar.transform.position + deadChar.transform.forward*-0.5f + new Vector3(0f, 0.009f, 0f));

		PlayFx(prms);
	}

	private void	OnNPCSplatGround (Character deadChar)
	{
		FxParams		prms;

		// Same placement as the plain death effect, but without the small upward lift.
		prms	= new FxParams(FxType.ZombieDeath, deadChar.transform.position + deadChar.transform.forward*-0.5f);
		PlayFx(prms);
	}
	
	private void OnBonusExplosion (Vector3 startPos)
	{
		FxParams prms = new FxParams(FxType.Wood_big, startPos);
		PlayFx(prms);
	}
	
	private void PlayFx (FxParams parameters)
	{
		GameObject prefab = GetEffect(parameters.type);
		
		if (null == prefab)
			return;

		// The instance takes the prefab's own rotation rather than one from the caller, and
		// Destroy on the next line removes it after five seconds whether or not it has finished.
		GameObject fx = (GameObject.Instantiate (prefab, parameters.position, prefab.transform.rotation)) as GameObject;
		Destroy (fx.gameObject, 5f);
	}
}

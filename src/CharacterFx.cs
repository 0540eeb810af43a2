/*
 * Maps hit and block events on a character to named particle effects and asks the shared
 * CharacterFxManager, found in Start, to play them at this component's attachment transforms.
 */
using UnityEngine;

[AddComponentMenu("SaloonBrawl_2/Player/CharacterFx")]
public class CharacterFx : MonoBehaviour {

	public Transform head;
	public Transform leftHand;
	public Transform rightHand;
	public Transform back;

	private CharacterFxManager	fxManager;
	private Character 			chara;
	
	private void	Start () {
		fxManager	= GameObject.FindGameObjectWithTag("GameManagers").GetComponent<CharacterFxManager>();
		chara		= gameObject.GetComponent<Character>();
	}
	
	private	void	OnHitFx (MovelistManager.HitData hitData) {
		OnHit(hitData);
	}
	
	private	void	OnHit (MovelistManager.HitData hitData) {
		
		string fxName = null;
		
		// Only Heavy, LeftRight and Back hits produce a name, and the player class gets its own
		// LeftRight effect; any other type leaves fxName null and nothing plays.
		switch (hitData.moveData.hitAnimType)
		{
		case MovelistManager.HitAnimationTypes.Heavy:
			fxName = "HeavyHit";
			break;
		case MovelistManager.HitAnimationTypes.LeftRight:
			fxName = (chara.characterClass == Character.CharacterClasses.Player ? "SimpleHitPlayer" : "SimpleHit" );
			break;
		case MovelistManager.HitAnimationTypes.Back:
			fxName = "BackHit";
			break;
		}
		
		if (fxName == null) return;
		fxManager.PlayCharacterFx(chara, this, fxName);
	}

	private	void OnNotifyHasBlocked (MovelistManager.HitData hitData) {
		string fxName = "Block";
		fxManager.PlayCharacterFx(chara, this, fxName);
	}

}

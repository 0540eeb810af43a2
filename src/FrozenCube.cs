/*
 * Encases a frozen character in a pooled ice cube for 14 seconds of master time. Activation
 * parents the cube to the character, enlarges the model 1.5 times for the Thrower and BigZombie
 * classes, and sets 120 energy. Hits drain that energy, and running out of energy or reaching the
 * time limit both end in DeactivateCube. Update runs a timed melt: the cube sinks and flattens
 * from 4 seconds before the end, a water pool may spawn at 2.8 seconds before, and the crash
 * message goes out at 1.6 seconds before. After deactivation the object stays active for another
 * 1.5 seconds before it is hidden.
 */
using UnityEngine;



public class FrozenCube : MonoBehaviour {

	protected bool cubeActive;
	public bool IsCubeActive {
		get {
			return cubeActive;
		}
	}
	
	protected Transform parentTr;
	
	protected float cubeStartTime = -1;
	protected float cubeEnergy;
	
	protected float nextBlinkTime = -1;
	protected bool cubeShown = true;
	
	protected bool defrosting = false;
	
	protected float freezeTotalTime = 0;
	
	protected Vector3 originalScale;

	public ParticleSystem flamesFx;
	
	
	protected bool puddleShown = false;
		
	public GameObject cubeMdl;
	
	protected Character characterFrozen;
	
	protected bool meltSound = false;
	
	private float realDeactivateTime = -1;
	
	protected AS2_GameManager gameManager;


	// Use this for initialization
	void Awake() {
		
		parentTr = transform.parent;
		
		originalScale = cubeMdl.transform.localScale;
				
	}
	
	// Use this for initialization
	void Start () {
		
	}


	private void OnLevelStarted() {
		
		gameManager = GameObject.FindGameObjectWithTag( "GameManagers" ).GetComponent<AS2_GameManager>();
		transform.gameObject.SetActiveRecursively( false );
		
	}
	
	// Update is called once per frame
	void Update () {
	
		float t = TimeManager.Instance.MasterSource.TotalTime;
		
		// if the correct time has passed after deactivating the cube, hide the element (in order to have the correct animation played)
		if( realDeactivateTime>0 && t > realDeactivateTime ) {
			transform.gameObject.SetActiveRecursively( false );
			realDeactivateTime = -1;
		}
		
		if( cubeStartTime<0 )
			return;

		float timeDelta = t-cubeStartTime;

		float dt = TimeManager.Instance.MasterSource.DeltaTime;

		// With freezeTotalTime at 14, defrosting starts once more than 10 seconds have passed. The
		// flag keeps this block to one run per activation.
		if( timeDelta>freezeTotalTime-4 && defrosting == false ) {
			
			// defrosting
			defrosting = true;
			
			cubeShown = true;
			nextBlinkTime = t;
			
		}		
		
		// spawn the puddle
		if( timeDelta>freezeTotalTime-2.8f && puddleShown==false ) {
			
			bool blockPuddle = false;
			// No pool spawns while the cube is between heights 1 and 2.9. puddleShown is still
			// set, so the check is not repeated.
			if( transform.position.y>1 && transform.position.y<2.9f ) {
				blockPuddle = true;
			}
			
			puddleShown = true;
			// spawn a rain of water				
			if( blockPuddle==false ) {
Debug.Log( "ICE POOOLL" );
				LevelRoot.Instance.BroadcastMessage( "OnIceWaterPool", transform.position );
			}
			
		}		
		
		
		if( defrosting==true ) {

			// shrink the cube vertically while widening it, and lower it
			
			float newY = transform.localScale.y - dt*0.144f;
			float newX = transform.localScale.x + dt*0.06f;
			float newZ = transform.localScale.z + dt*0.06f;

			float newPosY = transform.localPosition.y;
			newPosY -= 0.12f*dt;
			transform.localPosition = new Vector3( transform.localPosition.x, newPosY, transform.localPosition.z  );
			
			
			transform.localScale = new Vector3( newX, newY, newZ  );

		}
		
		
		// melting sound
		if( cubeStartTime>0 && timeDelta > freezeTotalTime-1.6f && meltSound==false ) {
			
			meltSound = true;
			gameObject.SendMessage( "OnCrashed" );
			
		}		
		
		
		
		if( cubeStartTime>0 && timeDelta > freezeTotalTime ) {
			
			cubeStartTime = -1;
			
			transform.SendMessageUpwards( "OnEndFrost" );
			
			DeactivateCube();
			
		}
		
	}
	
	
	private void OnActivateCube( Character character) {

		cubeActive = true;
		
		meltSound = false;
		
		realDeactivateTime = -1;
		
		gameObject.SendMessage( "Freezing" );
		
		characterFrozen = character;
		
		transform.parent = character.transform;
		
		transform.localPosition = new Vector3( 0, 0.54f, 0 );
		transform.localRotation = Quaternion.Euler( 0, Random.Range( -90f, 90f ), 0 );
		
		
		if( character.characterClass == Character.CharacterClasses.Thrower 
			|| character.characterClass == Character.CharacterClasses.BigZombie ) {
		
			cubeMdl.transform.localScale = originalScale*1.5f;
			
		}
		else {
			cubeMdl.transform.localScale = originalScale;
		}
		
		cubeEnergy = 120;
		freezeTotalTime = 14;
		defrosting = false;
		cubeShown = true;
		puddleShown = false;
		
		SendMessage( "OnResetShakePos" );			
		
		// Set last, because Update skips every melt step while cubeStartTime is negative.
		cubeStartTime = TimeManager.Instance.MasterSource.TotalTime;

	}


	private void DeactivateCube() {
		
		cubeActive = false;

		transform.parent = parentTr;
		
		transform.localScale = originalScale;
		
		// Cleared here as well, so a cube broken by hits also stops its melt timers.
		cubeStartTime = -1;
		
		// delay the actual deactivation for some seconds, so that the GO can complete the "destructor" animation
		realDeactivateTime = TimeManager.Instance.MasterSource.TotalTime+1.5f;
		
		cubeMdl.SetActiveRecursively( false );
		
	}


	private void OnFrozenCubeHit( MovelistManager.HitData hitData ) {

		float multi = 1;
		// Frost cannon or attackOne hits count double, and the large classes take a fifth. For
		// example, a 60-damage frost cannon hit on a BigZombie removes 60*2*0.2 = 24 of the 120
		// energy.
		if( hitData.weaponType == WeaponsManager.WeaponTypes.FrostCannon || hitData.moveData.moveType == MovelistManager.MoveTypes.attackOne ) {
			multi = 2;
		}
		
		if( characterFrozen.characterClass == Character.CharacterClasses.Thrower 
			|| characterFrozen.characterClass == Character.CharacterClasses.BigZombie ) {

			multi *= 0.2f;

		}

		cubeEnergy -= (hitData.moveData.damage*multi);

		gameManager.SendMessage( "OnAccuracyShootHit" );

Debug.Log( "hit the cube"+cubeEnergy+"damage to cube"+(hitData.moveData.damage*multi) );

		LevelRoot.Instance.BroadcastMessage( "OnFrozenHitEffect", hitData.hitPos );
		
		// notice the character
		gameObject.SendMessage( "OnNotifyHit", hitData );
		
		
		if( cubeEnergy <= 0 ) {

			// notify the character
			transform.SendMessageUpwards( "OnFrostCubeDeath" );
			
			// ice destroyed
			gameObject.SendMessage( "IceExploding" );
			
			DeactivateCube();
		}
		
		
	}
	
	
}

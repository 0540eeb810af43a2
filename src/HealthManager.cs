using UnityEngine;
using pumpkin.display;

public class HealthManager : MonoBehaviour {

	protected float maxHealthValue = 120;
	public float healthValue;		// the true attribute carrying health. The HUD followers the real thing
	
	
	protected bool fakeBarMoving;		// the bar is filling empty space in progressively,

	// virtual health: as long as the virtual bar is moving, it lags behind the real health
	public float fakeHealthValue = 100;
	
	
	protected AS2_Interface interfaces;
	protected AS2_GameManager gameManager;
	protected Character character;
	protected Camera mainCamera;
	protected bool isPlayer;
	
	protected float lastHealthChangeTime = -1;  // keep track when the health last changed
	protected float playerLastHitTime = -1;		// keep track when the Player health last changed
	protected float pianistLastHitTime = -1;	// keep track when the Pianist was last hit
	protected bool energyBarEnable = true;
	
	public int barYOffset = -2;
	public float fakeHealthDropDelay = 0.6f;
	public float fakeHealthDropSpeed = 10;
	public float fakeHealthDropFactor = 0.2f;
	
	public int offsetZCamera = 1;

	protected MovieClip mcEnemyEnergyBar, mcBar;
	

	/****************************************
	 * PROPERTIES
	 * *************************************/
	
	public float MaxHealthValue {
		get { return maxHealthValue; }
		// Setting the maximum also refills current health.
		set { maxHealthValue = value; healthValue = maxHealthValue;}
	}
	
	
	public float HealthValue {
		get { return healthValue; }
	}
	
	
	public float FakeHealtValue {
		get { return fakeHealthValue; }
	}
	
	public bool IsFakeBarMoving {
		get { return fakeBarMoving; }
	}


	/****************************************
	 * HANDLERS
	 * *************************************/
	
	// sent from AS2 -> timeout on last combo timone. PianistFurniture (E10) receives it
	void OnFinished() { 
		// This guard runs only for floating enemy bars; the player and pianist bars are never
		// hidden here.
		if(!isPlayer && !character.IsPianist)
			this.HideEnergyBar();
	}

	// sent from AS2 -> timeout on last combo timone. PianistFurniture (E10) receives it
	void OnTimeout() {
		if(!isPlayer && !character.IsPianist)
			this.HideEnergyBar();
	}
	
	// sent when Fat Dumb rip my pack
	void OnForceHideEnergyBar() { HideEnergyBar(); }
	

    void OnPianistIsDead() {
		if(!isPlayer && !character.IsPianist)
			HideEnergyBar();
	}
	
	// sent after the finalExplosionScene has finished - LEVEL COMPLETED
	void OnFinalSceneFinished() {
		if(!isPlayer && !character.IsPianist)
			HideEnergyBar();
	}
	
	void OnGirlsGameOver() {
		if(!isPlayer && !character.IsPianist)
			HideEnergyBar();
	}
	
	// sent by GameManager to hide energy bar (on Player Dead)
	void OnPlayerDead() {
		if(!isPlayer && !character.IsPianist)
			HideEnergyBar();
	}

	// was sent by NikitaGirlboss->OnFatDown() and AirRound->OnMonZenG0Display()
	// good place to do transition to air round (anything special to prepare or a camera transition)
	void OnBonusHit() { 
		
	}
	
	
	// sent from CombatLogic/PlayerCombatLogic
	void OnNotifyHitHealthBar(MovelistManager.HitData hitData) {
       
		float damage = hitData.moveData.damage;
		float time = TimeManager.Instance.MasterSource.TotalTime;

		// do we hit the Player or the Pianist?
		if(isPlayer) {
			
			// The difficulty value replaces the move's damage only if more than 0.15 s has passed
			// since the last player hit. A hit 0.1 s after the previous one keeps the move's own
			// damage.
			if(time - playerLastHitTime > (0.15f)) {
				playerLastHitTime = time;

				switch(gameManager.CurrentDifficult) {
				case AS2_GameManager.GameDifficults.Easy :
					damage = 20;
					break;

				case AS2_GameManager.GameDifficults.Medium :
					damage = 40;
					break;

				case AS2_GameManager.GameDifficults.Hard :
					damage = 40;
					break;

				case AS2_GameManager.GameDifficults.Expert :
					damage = 40;
					break;
				}
			}

			// Outside the Running state every hit on the player deals 100.
			if(gameManager.GameState != AS2_GameManager.GameStates.Running) {
				damage = 100;
			}
		}
		else {

		}


        healthValue -= damage;
		// The clamp keeps negative damage from healing above maximum and keeps health from
		// dropping below zero.
		healthValue = Mathf.Clamp (healthValue, 0, maxHealthValue);
        
		// if enemy, update progress bar
		if(!isPlayer && !character.IsPianist) {
			// Shown only while partly damaged, still alive, and enabled.
			mcEnemyEnergyBar.visible = (healthValue < maxHealthValue && healthValue > 0 && energyBarEnable);
			mcBar.scaleX = healthValue / maxHealthValue;

		}
		// else if player
		else if(isPlayer) {

			// if we took damages:
			if(hitData.moveData.damage < 0) {
				fakeHealthValue = healthValue;
				LevelRoot.Instance.BroadcastMessage("OnSyncFakeToHealth", SendMessageOptions.DontRequireReceiver);
			}

			
			// Every change restarts the delay before the lagging bar starts to drain.
			fakeBarMoving = false;
			lastHealthChangeTime = time;
            LevelRoot.Instance.BroadcastMessage("OnHealthChanged", healthValue, SendMessageOptions.DontRequireReceiver);
			
			if(healthValue >= maxHealthValue)
                LevelRoot.Instance.BroadcastMessage("OnMaxHealth", SendMessageOptions.DontRequireReceiver);
			if(healthValue <= 0)
                LevelRoot.Instance.BroadcastMessage("OnEmptyHealth", SendMessageOptions.DontRequireReceiver);
        }
		// else if Pianist
		else {

			// if we took damages:
			if(hitData.moveData.damage < 0) {
				fakeHealthValue = healthValue;
                LevelRoot.Instance.BroadcastMessage("OnSyncFakeToPianistHealth", SendMessageOptions.DontRequireReceiver);
            }
			
			fakeBarMoving = false;
			lastHealthChangeTime = time;
            // Pianist health is sent scaled by 0.01, for example 60 becomes 0.6.
            LevelRoot.Instance.BroadcastMessage("OnPianistHealthChanged", healthValue * 0.01f, SendMessageOptions.DontRequireReceiver);

			if(healthValue >= maxHealthValue)
                LevelRoot.Instance.BroadcastMessage("OnMaxPianistHealth", SendMessageOptions.DontRequireReceiver);
			if(healthValue <= 0)
                LevelRoot.Instance.BroadcastMessage("OnEmptyPianistHealth", SendMessageOptions.DontRequireReceiver);
		}
    }
	
	
	// sent by powerups. usefall for health packs
	void OnForceMaxHealth() { healthValue = maxHealthValue; }
	
	// sentba to cheat the health value and make the player now kill the golden chef (press the right keys aso...)
	void OnForceMinHealth() { healthValue = 0; }
	

	// called by LevelManager at the start of the game, tells the health manager to reset its healthValue to the max value
	void OnReset() {
		lastHealthChangeTime = -1;
		healthValue = maxHealthValue;
		fakeHealthValue = maxHealthValue;
		fakeBarMoving = false;
		
		// This only resets the fill scale; a bar already removed by HideEnergyBar is not added
		// back.
		if(!isPlayer && !character.IsPianist)
			this.InitEnergyBar();
	}
	
	
	
	/***************************************
	 * METHODS
	 ***************************************/
	
	// hides the energy bar of the chef and destroy it (does not allow the bar to show back even if you hit the chef again afterwards)
	void HideEnergyBar() {
		
		// Once removed from the stage the bar cannot reappear, even if the flag is set true again;
		// only CreateEnergyBar adds it.
		energyBarEnable = false;
		MovieClipOverlayCameraBehaviour.instance.stage.removeChild(mcEnemyEnergyBar);
	}
	
	
	// hide bar when an enemy teleports (doing invincibility frames)
	void OnTeleportHideEnergyBar() {
		energyBarEnable = false;
	}
	
	
	// show bar when enemy ends its teleport (back to attack)
	void OnTeleportShowEnergyBar() {
		energyBarEnable = true;
	}
	
	
	// creates the healthbar
	void CreateEnergyBar() {
		
		mcEnemyEnergyBar = new MovieClip(AS2_Interface.SWFPath + "mcEnemyEnergyBarClass");
		mcEnemyEnergyBar.scaleY = 0.8f;
		
		
		
		
		mcBar = mcEnemyEnergyBar.getChildByName<MovieClip>("mcEnergyEnemyFill");
		mcBar.scaleX = healthValue / maxHealthValue;
		
		mcEnemyEnergyBar.visible = false;
		MovieClipOverlayCameraBehaviour.instance.stage.addChild(mcEnemyEnergyBar);
		
		energyBarEnable = true;
	}
	
	
	// sets initial values for healthBar elements
	void InitEnergyBar() {
		mcBar.scaleX = 1;
	}
	
	
	// tells the healthbar the correct position to follow the chef
	void UpdateEnergyBarPosition() {
		// barYOffset is subtracted in world Y, so -2 anchors the bar 2 units above the character.
		Vector3 pos = mainCamera.WorldToScreenPoint(this.gameObject.transform.position - new Vector3(0, barYOffset, 0));
		// A negative z means the point is behind the camera.
		if(pos.z < 0)
			mcEnemyEnergyBar.visible = false;
		else
			mcEnemyEnergyBar.visible = (healthValue < maxHealthValue && healthValue > 0 && energyBarEnable);
		
		Vector2 barPos = pos;
		mcEnemyEnergyBar.x = barPos.x;
		// Screen Y is measured from the bottom, while the stage's Y grows downward, so it is
		// flipped here.
		mcEnemyEnergyBar.y = Screen.height - barPos.y + barYOffset;
	}
	
	
	
	
	/****************************************************
		* UNITY METHODS
		*****************************************************/
	
	// Use this for initialization
	void Start()  {
		
		// This overwrites any health value set in the inspector.
		healthValue = maxHealthValue;
		
		// Start needs objects tagged Interface, MainCamera and GameManagers in the scene.
		isPlayer = (gameObject.tag == "Player");
		interfaces = GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>();
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();
		character = gameObject.GetComponent<Character>();
		
		if(!isPlayer && !character.IsPianist)
			this.CreateEnergyBar();
	}
	
	
	
	// Update is called once per frame
	void Update()  {
		
		if(!isPlayer && !character.IsPianist) {
			this.UpdateEnergyBarPosition();
		}
		else {
		
			float time = TimeManager.Instance.MasterSource.TotalTime;
			float dt = TimeManager.Instance.MasterSource.DeltaTime;
			
			// we do now move the fake bar when the bar has stopped moving and is empty space
			// 1/ known time after the attack
			// 2/ health is lower than the fakeMax
			if(lastHealthChangeTime > 0 && time - lastHealthChangeTime > fakeHealthDropDelay && fakeHealthValue > healthValue) {
				fakeBarMoving = true;
				
				// move faster if we have a big different between the health and fake health
				float speed = fakeHealthDropSpeed + ((fakeHealthValue-healthValue) * fakeHealthDropFactor);
				
				fakeHealthValue = Mathf.MoveTowards(fakeHealthValue, healthValue, speed * dt);
				
				// MoveTowards never passes its target, so this fires on the frame the bar arrives;
				// the sync is then broadcast once.
				if(fakeHealthValue <= healthValue) {
					fakeHealthValue = healthValue;
					
					if(isPlayer) {
                        LevelRoot.Instance.BroadcastMessage("OnSyncFakeToHealth", SendMessageOptions.DontRequireReceiver);
					}
					if(character.IsPianist) {
                        LevelRoot.Instance.BroadcastMessage("OnSyncFakeToPianistHealth", SendMessageOptions.DontRequireReceiver);
					}
					
					fakeBarMoving = false;
				}
			}
			else {
				fakeBarMoving = false;
			}
		}
	}

}

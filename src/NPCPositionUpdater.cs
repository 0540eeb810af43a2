/*
 * Keeps an on-screen edge marker (a movie clip on the interface stage) for this character while it
 * is outside the camera view. Start or OnLevelStarted look up the interface, game manager, camera
 * and Character, and InitRadar builds the clip and adds it to the stage hidden. Spawn, death,
 * player-death and exit messages add or remove the clip and reset the flags. EnemyInFieldOfView
 * turns on canShowGlow, after which Update places the clip each frame and switches its color child
 * to "red" while the character climbs.
 */
using UnityEngine;
using pumpkin.display;

public class NPCPositionUpdater : MonoBehaviour {
	
	protected Character charRef;
	protected BaseAnimations charAnimRef;
	protected Vector3 screenPosition;
	protected Camera mainCamera;
	
	protected MovieClip mcSideRadar;
	protected MovieClip mcSideRadarColors;
	protected AS2_Interface interfaces;
	protected Stage stage;
	
	protected AS2_GameManager gameManager;
	
	/// <summary>
	/// Gates all work in Update; set by EnemyInFieldOfView and cleared on exit, on this character's
	/// death and on the player's death.
	/// </summary>
	protected bool canShowGlow;
	
	/// <summary>
	/// Makes the Thrower boss broadcast happen once per life; cleared in OnNotifyDeath.
	/// </summary>
	protected bool bossMessageSent;
	
	protected void EnemyInFieldOfView()
	{
		float time = TimeManager.Instance.MasterSource.TotalTime;
		// Both checks need more than one second of gameplay since StartGameplayTime, so nothing
		// fires right at the start.
		if ( charRef.characterClass == Character.CharacterClasses.Thrower && !this.bossMessageSent && time - this.gameManager.StartGameplayTime > 1 ) {
			LevelRoot.Instance.BroadcastMessage("BossThrowerEntering");
			bossMessageSent = true;
		}
		// The marker is enabled on every difficulty except Expert, and OnGlowShown is sent on each
		// call that passes this check.
		if ( gameManager.CurrentDifficult != AS2_GameManager.GameDifficults.Expert && time - this.gameManager.StartGameplayTime > 1 ) {
			this.canShowGlow = true;
			charRef.SendMessage("OnGlowShown");
		}
	}
	
	void OnExitGame()
	{
		stage.removeChild(this.mcSideRadar);
		canShowGlow = false;
	}
	
	void OnNotifyDeath( Character c )
	{
		// The death message carries a character, so only this object's own Character resets the
		// marker and flags.
		if ( c == gameObject.GetComponent<Character>() ) {
			this.mcSideRadarColors.gotoAndStop("pink");
			this.stage.removeChild(this.mcSideRadar);
			this.canShowGlow = false;
			this.bossMessageSent = false;
		}
	}
	
	void OnNewSpawn()
	{
		// Reuses the clip built earlier when there is one; otherwise InitRadar creates it and also
		// sets stage.
		if ( mcSideRadar != null )
			this.stage.addChild(this.mcSideRadar);
		else
			InitRadar();
		
		mcSideRadar.gotoAndStop("pink");
	}
	
	void OnPlayerDead()
	{
		stage.removeChild(this.mcSideRadar);
		// Unlike exit and death, this also hides the clip.
		this.mcSideRadar.visible = false;
		canShowGlow = false;
	}
	
	protected void InitRadar()
	{
		// The stage must be taken from the interface before the clip is added to it.
		stage = interfaces.currentStage;
		mcSideRadar = new MovieClip( interfaces.PathSWF + "mcSideRadarClass" );
		// Starts hidden; Update decides visibility once canShowGlow is set.
		mcSideRadar.visible = false;
		
		mcSideRadarColors = mcSideRadar.getChildByName<MovieClip>("mcSideRadarColors");
		mcSideRadarColors.gotoAndStop("pink");
		mcSideRadar.alpha = 0.7f;
		
		stage.addChild( mcSideRadar );
	}
	
	void OnLevelStarted()
	{
		interfaces = GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>();
		gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		charRef = gameObject.GetComponent<Character>();
		
		InitRadar();
	}

	// Use this for initialization
	void Start () {
		// Same lookups as OnLevelStarted, without building the clip.
		interfaces = GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>();
		gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		charRef = gameObject.GetComponent<Character>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( !canShowGlow ) return;
		// Stops here while the interface has no glow parent, even if canShowGlow is set.
		if ( interfaces.mcGlowParent == null ) return;
		
		// Screen coordinates in pixels; any axis outside 0 to the screen size means the character
		// is off screen.
		this.screenPosition = this.mainCamera.WorldToScreenPoint( this.gameObject.transform.position );
		
		bool screenOutRight = screenPosition.x > Screen.width;
		bool screenOutLeft = screenPosition.x < 0;
		
		bool screenOutUp = screenPosition.y > Screen.height;
		bool screenOutDown = screenPosition.y < 0;
				
		mcSideRadar.visible = ( screenOutLeft || screenOutRight || screenOutUp || screenOutDown );
		// Example: Screen.width 800 and x -50 gives clip x 0 at rotation 0, and y mirrored as
		// Screen.height minus the screen y.
		if ( screenOutLeft || screenOutRight ) {
			mcSideRadar.rotation = 0;
			mcSideRadar.x = Mathf.Clamp(screenPosition.x, 0, Screen.width);
			mcSideRadar.y = Screen.height - screenPosition.y;
		}
		
		// Runs after the horizontal case, so when the character is off both a side and the top or
		// bottom, this 90-degree placement wins.
		if ( screenOutUp || screenOutDown ) {
			mcSideRadar.rotation = 90;
			mcSideRadar.x = Mathf.Clamp(screenPosition.x, 0, Screen.width);
			mcSideRadar.y = Mathf.Clamp(screenPosition.y, Screen.height, 0);
		}
		
		// Checks the current label first so gotoAndStop is not repeated each frame once the color
		// is red.
		if ( charRef.IsClimbing && !this.mcSideRadarColors.currentLabel.Equals("red") ) {
			mcSideRadarColors.gotoAndStop("red");	
		}
	}
	
}

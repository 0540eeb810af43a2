/*
 * Debug key bindings that change the time scale, swap weapons, jump between interface pages, erase
 * saved preferences and trigger scene events by sending messages to tagged objects. HandleCheats
 * polls each key with Input.GetKeyDown, so every binding fires once per press.
 */
using UnityEngine;
using System;

public class CheatsManager : MonoBehaviour {
	
	protected	float				prevFixedDeltaTime;
	protected	MovelistManager		movelistManager;
	
	private void OnGUI () {

	}

	/// <summary>
	/// Key 5 relies on movelistManager, so this must run first to take the MovelistManager from the
	/// same object.
	/// </summary>
	private void	OnLevelStarted_Managers () {
		movelistManager	= gameObject.GetComponent<MovelistManager>();
	}

	private void	HandleCheats () {
		if (Input.GetKeyDown ("1")) {
			TimeManager.Instance.MasterSource.TimeMultiplier	= 0.1f;
			// The previous fixedDeltaTime is saved before scaling; with a step of 0.02 the physics
			// step becomes 0.002, matching the 0.1 time multiplier.
			prevFixedDeltaTime	= Time.fixedDeltaTime;
			Time.fixedDeltaTime	*= 0.1f;
		}

		if (Input.GetKeyDown ("2")) {
			TimeManager.Instance.MasterSource.TimeMultiplier	= 1f;
		}

		if (Input.GetKeyDown ("3")) {
			TimeManager.Instance.MasterSource.TimeMultiplier	= 2.5f;
		}
		
		if (Input.GetKeyDown ("4"))
		{

		}
		
		if (Input.GetKeyDown ("x"))
		{
			WeaponsManager wm = GameObject.FindGameObjectWithTag ("WeaponsManager").GetComponent<WeaponsManager>();
			wm.SendMessage("OnSwapWeapon", WeaponsManager.HandSlot.Ax);
		}
		
		if (Input.GetKeyDown ("z"))
		{
			WeaponsManager wm = GameObject.FindGameObjectWithTag ("WeaponsManager").GetComponent<WeaponsManager>();
			wm.SendMessage("OnSwapWeapon", WeaponsManager.HandSlot.PrimaryWeapon);
		}
		
		if (Input.GetKeyDown ("5"))
		{
			// Builds a block movement facing along this object's forward axis and sends it to
			// every object tagged ArrowsContainer.
			MovelistManager.Movement movement;
			movement				= new MovelistManager.Movement();
			movement.moveData		= movelistManager.GetMoveData(MovelistManager.MoveTypes.block);
			movement.forcedDirection= transform.forward;
			GameObject[] arrows	= GameObject.FindGameObjectsWithTag("ArrowsContainer");
			foreach (GameObject a in arrows)
				a.SendMessage("OnExecuteMovement", movement);
		}
		
		if (Input.GetKeyDown ("6")) 
			GameObject.FindGameObjectWithTag("Interface").SendMessage("ShowCleaverThinking");
		
		if (Input.GetKeyDown ("8")) 
			GameObject.FindGameObjectWithTag("Interface").SendMessage("HideCleaverThinking");
		
		
		if (Input.GetKeyDown ("7"))
			PlayerPrefs.DeleteAll();
		
		if (Input.GetKeyDown ( KeyCode.Keypad0 )) 
		{
			GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>().State = AS2_Interface.RewardPage;
		}
		
		if (Input.GetKeyDown ( KeyCode.Keypad1 )) 
		{
			(GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>()).SendMessage ("CheatGameOverDead");
			// The game manager handles CheatGameOverDead first, and then the interface is forced
			// to the negative reward page.
			GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>().State = AS2_Interface.NegRewardPage;
		}
		
		if (Input.GetKeyDown ( KeyCode.Keypad9 )) 
		{
			Debug.Log ("PLAYSP PRESSED, CURRENTLEVEL = 0, NEW SESSION");
			// IngamePage is assigned again after NewSession because SendMessage runs that handler
			// at once, so this page is what remains even if the handler changes the state.
			GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>().State = AS2_Interface.IngamePage;
			GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>().SendMessage("NewSession");
			GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>().State = AS2_Interface.IngamePage;			
		}
		
		if (Input.GetKeyDown (KeyCode.Keypad8))
		{
			GameObject.FindGameObjectWithTag ("Player").SendMessage ("UpdateRage", 90);
		}
		
		if (Input.GetKeyDown (KeyCode.T)) 
		{
			GameObject.FindGameObjectWithTag ("GameManagers").GetComponent<AS2_GameManager>().SendMessage ("CheatGamplayBigTime");			
		}
			
		if (Input.GetKeyDown (KeyCode.Y)) 
		{
			GameObject.FindGameObjectWithTag ("GameManagers").GetComponent<AS2_GameManager>().SendMessage ("CheatGamplayLittleTime");				
		}
			
		if (Input.GetKeyDown ("m")) 
		{
			GameObject.FindGameObjectWithTag("MainCamera").SendMessage ("CheatMusicVolumeOff");
		}
		
		if (Input.GetKeyDown ("b"))
		{
			// BroadcastMessage reaches the ObjectsManager object and all its descendants, so every
			// one with a matching handler receives it.
			GameObject.FindGameObjectWithTag("ObjectsManager").BroadcastMessage("OnDoorShake");
		}
		
		if (Input.GetKeyDown ("n"))
		{
			GameObject.FindGameObjectWithTag("ObjectsManager").BroadcastMessage("OnDoorSlam");
		}
		
		if (Input.GetKeyDown ("l"))
		{
			Vector3 startPos	= GameObject.FindGameObjectWithTag("Player").transform.position;
			GameObject.FindGameObjectWithTag("ObjectsManager").BroadcastMessage("OnStartSwinging", startPos);
		}
		
		if (Input.GetKeyDown ("k"))
		{
		}
		
		if (Input.GetKeyDown ("j"))
		{
		}
		
		if (Input.GetKeyDown ("h"))
		{
		}
		
		if (Input.GetKeyDown ("o"))
		{
			MovelistManager.HitData hit;
			hit				= new MovelistManager.HitData();
			// Only hitDirection is set, to a random unit vector; the other HitData fields keep
			// their defaults.
			hit.hitDirection= UnityEngine.Random.onUnitSphere;
			GameObject.FindGameObjectWithTag("Player").BroadcastMessage("OnPlayerDead", hit);
		}
		
		if (Input.GetKeyDown ( "i" ))
		{
			GameObject.FindGameObjectWithTag ("Player").BroadcastMessage ("RespawnPlayer");
		}
	}

	// Update is called once per frame
	void Update () {
		
	}
}

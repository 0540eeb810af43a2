/*
 * Swaps which of two cleaver objects is visible as an attack starts and ends. On an attack the
 * hand cleaver replaces the back one. On return the back one reappears only while
 * PlayerCombatLogic reports HasCleavers.
 */
using UnityEngine;


public class Cleaver : MonoBehaviour {                

	protected PlayerCombatLogic playerCombatLogic;
	public GameObject backCleaver, handCleaver;

	public Cleaver() {}

	
	
	
	/************************************************************
	 * HANDLERS
	 ***********************************************************/
	
	private void OnAttackMsg() {
		backCleaver.SetActiveRecursively(false);
		handCleaver.SetActiveRecursively(true);
	}
	
	
	private void OnAttackReturnMsg() {
		handCleaver.SetActiveRecursively(false);
		// Uses the reference set in Start, so a return message arriving before Start would find it
		// null.
		if(playerCombatLogic.HasCleavers)
			backCleaver.SetActiveRecursively(true);
	}


	/************************************************************
	 * UNITY METHODS
	 ***********************************************************/
	
	void Awake() {
		handCleaver.SetActiveRecursively(false);
	}
	
	
	// Use this for initialization
	void Start () {
		playerCombatLogic = this.gameObject.GetComponent<PlayerCombatLogic>();
	}
	

	// Update is called once per frame
	void Update () {
	}
}

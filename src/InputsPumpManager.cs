/*
 * Runs a button-mashing meter. While active, each accepted press from checkKeys raises pumpValue
 * within 0..1, and after idle time a natural decay lowers it again. Frequency counts the credited
 * presses inside a sliding time window. StartPump resets everything and enables Update's work, and
 * StopPump disables it and zeroes the meter.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputsPumpManager : MonoBehaviour {

	public bool mustAlternateKeys = true;
	/// <summary>
	/// Fraction of the increment lost when a key repeats: with 2/8 and an increment of 0.1, a
	/// repeated press adds 0.075.
	/// </summary>
	public float alternateKeysMalusFactor = 2f / 8f;
	
	public KeyCode[] checkKeys;
	public float pumpIncrement = 0.1f;
	public float pumpNaturalDecrement = 0.1f;
	public bool constantNaturalDecrement = true;
	public float maxPumpNaturalDecrement = 2f;
	public float timeBeforeNaturalDecrement;
	public float naturalDecrementAcc;
	
	public float frequencyBufferTimer = 2.6f;
	
	/// <summary>
	/// Disabled while not positive. Above this value each press is scaled again, for example 0.075
	/// * 0.75 = 0.05625.
	/// </summary>
	public float harderPumpAt = -1f;
	public float harderPumpFactor = 0.75f;
	
	protected bool pumpActive = false;
	protected float pumpValue = 0;
	/// <summary>
	/// Nullable, so the first press after StartPump never matches and never takes the repeat malus.
	/// </summary>
	protected KeyCode? lastKeyCode = null;
	protected float lastInputTime = -1;
	
	protected List<float> frequencyBuffer = new List<float>();
	protected int frequency = 0;
	
	protected float naturalDecrement = 0f;
	
	/****************************************************
	 * PROPERTIES
	 * *************************************************/
	
	public float PumpValue {
		get { return pumpValue; }
		set { pumpValue = value; }
	}
	
	public int Frequency {
		get { return frequency; }
	}
	
	public bool PumpActive {
		get { return pumpActive; }
	}
	/****************************************************
	 * METHODS
	 * *************************************************/
	
	void StartPump() {
		pumpValue = 0;
		pumpActive = true;
		lastInputTime = -1;
		lastKeyCode = null;
		frequencyBuffer.Clear();
		frequency = 0;
		naturalDecrement = pumpNaturalDecrement;
	}
	
	
	void StopPump() {
		pumpActive = false;
		pumpValue = 0;
	}
	
	
	/****************************************************
	 * UNITY METHODS
	 * *************************************************/
	void Update() {
		
		if(checkKeys.Length <= 0 || !pumpActive)
			return;

		float time = TimeManager.Instance.MasterSource.TotalTime;
		float dt = TimeManager.Instance.MasterSource.DeltaTime;
		
		// Minimum gap between accepted presses is 0.05 s, or 0.025 s when keys must alternate.
		float totalTimePassedBeforeAccept = 0.05f;
		if(mustAlternateKeys)
			totalTimePassedBeforeAccept = 1f / 40f;
		
		if(time - lastInputTime > totalTimePassedBeforeAccept) {
			
			// check the all of the keycodes if one of them was pressed
			bool anyKeyDown = false;
			KeyCode? fetchedKeyCode = null;
			
			// If several keys go down in the same frame, only the first one in array order counts.
			foreach(KeyCode keyCode in checkKeys) {
				if(Input.GetKeyDown(keyCode)) {
					anyKeyDown = true;
					fetchedKeyCode = keyCode;
					break;
				}
			}
			
			// if keys were pressed
			if(anyKeyDown) {
				lastInputTime = time;
				
				float addedPumpValue = pumpIncrement;
				bool addFrequency = true;
				
				// A repeat is penalised and left out of the frequency count only when there are at
				// least two keys to alternate between.
				if(lastKeyCode == fetchedKeyCode && mustAlternateKeys && checkKeys.Length > 1) {
					addedPumpValue -= addedPumpValue * alternateKeysMalusFactor;
					addFrequency = false;
				}
				
				if(harderPumpAt > 0 && pumpValue > harderPumpAt)
					addedPumpValue *= harderPumpFactor;
				
				lastKeyCode = fetchedKeyCode;
				
				pumpValue += addedPumpValue;
				// Sent before clamping, so every further accepted press at the top sends it again.
				if(pumpValue >= 1)
					this.gameObject.BroadcastMessage("OnPumpValueMax", SendMessageOptions.DontRequireReceiver);
				pumpValue = Mathf.Clamp(pumpValue, 0, 1);
				
				if(addFrequency)
					frequencyBuffer.Add(time);
				
				naturalDecrement = pumpNaturalDecrement;
			}
			
			// remove old entries in the frequancy buffer (older than bufferTimer seconds)
			if(frequencyBuffer.Count > 0) {
				// Iterates backwards so RemoveAt skips nothing. With a 2.6 s window, a press at
				// t=10 is dropped once time passes 12.6.
				for(int i = frequencyBuffer.Count - 1; i >= 0; --i) {
					if(time > frequencyBuffer[i] + frequencyBufferTimer) {
						frequencyBuffer.RemoveAt(i);
					}
				}
			}
			frequency = frequencyBuffer.Count;
		}
		// if not enough time as passed, see if the player has pressed a key while the time was blocked
		else {
			
			// just printing of those no accepted inputs
			foreach(KeyCode keyCode in checkKeys) {
				if(Input.GetKeyDown(keyCode)) {
					// Rejected presses are only logged; they neither move the meter nor reset
					// lastInputTime.
					Debug.Log("pressed key too fast" + keyCode.ToString() + "t" + (time - lastInputTime));
				}
			}
		}
		
		
		if(pumpNaturalDecrement > 0) {
			if(time - lastInputTime >= timeBeforeNaturalDecrement) {
				if(!constantNaturalDecrement) {
					// In accelerating mode the decay rate grows by naturalDecrementAcc per second
					// up to the cap, and each accepted press resets it to the base rate.
					naturalDecrement += naturalDecrementAcc * dt;
					naturalDecrement = Mathf.Clamp(naturalDecrement, 0, maxPumpNaturalDecrement);
				}
				
				// At the base rate of 0.1 per second, a full meter empties in 10 s with no
				// presses.
				pumpValue -= naturalDecrement * dt;
				pumpValue = Mathf.Clamp(pumpValue, 0, 1);
			}
		}
	}
}

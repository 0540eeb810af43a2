/*
 * Makes the gfx object flash on and off for blinkInterval seconds after StartBlinking, with the
 * toggles coming faster as time passes. When the interval ends it hides the graphics, clears its
 * timers and sends OnFinishedBlinking to the NPCsManager found in Start.
 */
using UnityEngine;

public class NPC_Blink : MonoBehaviour {
	
	protected float 							blinkTimer = -1.0f;
	protected float								timeToBlink = 0.1f;
	protected float								totalBlinkTime = -1.0f;
	protected float								blinkInterval = 2.0f;
	protected bool								visible = true;
	protected SkinnedMeshRenderer[]				charactedParts;
	protected float 							startBlinkTime;
	protected bool								blinked;
	protected NPCsManager						npcsManager;
	public	  GameObject						gfx;
	
	//-----------------------------------------------
	//		Methods
	//-----------------------------------------------
	private void Start()
	{
		npcsManager = GameObject.FindGameObjectWithTag("NPCsManager").GetComponent<NPCsManager>();
	}
	
	private void EnableDisableGameObjectsGraphics(bool enable)
	{
		gfx.SetActiveRecursively(enable);
	}
	
	private void StartBlinking()
	{
		float t = TimeManager.Instance.MasterSource.TotalTime;
		blinkTimer = t;
		totalBlinkTime = blinkTimer;
		startBlinkTime = blinkTimer;
	}
	
	private void StopBlinking()
	{
		blinkTimer = -1.0f;
		totalBlinkTime = -1.0f;
	}
	
	
	private void Update()
	{
		float t = TimeManager.Instance.MasterSource.TotalTime;
		// A negative blinkTimer means no blink is running, so the method returns at once.
		if (blinkTimer < 0 )
			return;
		
		
		if (totalBlinkTime > 0.0f && t-totalBlinkTime < blinkInterval)
		{
			if (blinkTimer > 0.0f && t - blinkTimer > timeToBlink)
			{
				visible = !visible;
				blinkTimer = t;
				// Sets the time of the next toggle, which fires once t passes this value plus
				// timeToBlink. The gap is 0.2s minus 0.05s per second since startBlinking: 0.2s at
				// the start and 0.1s after 2s.
				blinkTimer = t+timeToBlink - (t-startBlinkTime)*0.05f;
				EnableDisableGameObjectsGraphics(visible);
			}
		}
		else if(t - totalBlinkTime > blinkInterval && totalBlinkTime > 0.0f)
		{
			EnableDisableGameObjectsGraphics(false);
			blinkTimer = -1.0f;
			totalBlinkTime = -1.0f;
			// The manager's OnFinishedBlinking moves this character from the active list back to
			// the sleeping pool.
			npcsManager.SendMessage("OnFinishedBlinking",gameObject);
		}
	}
}

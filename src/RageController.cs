/*
 * Keeps a rage meter clamped between 0 and MAX_SPECIAL_VALUE and reports its state by SendMessage
 * to the AS2_Interface on the object tagged "Interface". Reaching the maximum sends OnSpecialMax
 * once and starts the star particles; the rageMaxReached flag stops that from repeating until the
 * meter drops again. When the rage animation finishes, the stars stop, aura and dust effects are
 * requested from the EffectsManager, and the SpecialHit sound is asked of this object's
 * PlayerSounds.
 */
using UnityEngine;

public class RageController : MonoBehaviour
{
	/// <summary>
	/// Public, static and writable, so a change affects every controller and RageReady.
	/// </summary>
	public static int MAX_SPECIAL_VALUE = 100;

	public ParticleSystem rageStarsParticles;

	protected AS2_Interface interfaces;

	protected int rageCounter;

	protected bool usingRage;

	protected bool rageMaxReached;

	protected float rageUpdateTime = -1f;

	protected float rageUpdateInterval = 1f;

	protected EffectsManager fxManager;

	public int Rage
	{
		get
		{
			return this.rageCounter;
		}
	}

	public bool RageReady
	{
		get
		{
			return this.rageCounter >= RageController.MAX_SPECIAL_VALUE;
		}
	}

	private void OnReset()
	{
		this.rageCounter = 0;
		this.rageMaxReached = false;
		this.usingRage = false;
	}

	/// <summary>
	/// With MAX 100: at 90, adding 25 clamps to 100, sends OnSpecialMax and sets the flag; adding
	/// -30 then gives 70, clears the flag and sends OnSpecialChanged(70). A result of exactly 0
	/// sends OnSpecialEmpty.
	/// </summary>
	protected void AddToRage(int value)
	{
		this.rageCounter += value;
		this.rageCounter = Mathf.Clamp(this.rageCounter, 0, RageController.MAX_SPECIAL_VALUE);
		if (this.rageMaxReached && this.rageCounter < RageController.MAX_SPECIAL_VALUE)
		{
			this.rageMaxReached = false;
		}
		if (this.rageCounter < RageController.MAX_SPECIAL_VALUE && this.rageCounter > 0)
		{
			this.interfaces.SendMessage("OnSpecialChanged", this.rageCounter);
		}
		else if (this.rageCounter >= RageController.MAX_SPECIAL_VALUE)
		{
			if (!this.rageMaxReached)
			{
				this.interfaces.SendMessage("OnSpecialMax");
				this.rageStarsParticles.Play(true);
			}
		}
		else
		{
			this.interfaces.SendMessage("OnSpecialEmpty");
		}
		if (!this.rageMaxReached && this.rageCounter >= RageController.MAX_SPECIAL_VALUE)
		{
			this.rageMaxReached = true;
		}
	}

	protected void OnDepletedRage()
	{
		this.rageCounter = 0;
		this.interfaces.SendMessage("OnSpecialEmpty");
		this.rageMaxReached = false;
	}

	protected void OnRageAnimationFinished()
	{
		this.rageStarsParticles.Stop(true);
		this.fxManager.SendMessage("PlayFx", new EffectsManager.FxParams(EffectsManager.FxType.Rage_aura, this.rageStarsParticles.transform.position));
		this.fxManager.SendMessage("PlayFx", new EffectsManager.FxParams(EffectsManager.FxType.Dust, this.rageStarsParticles.transform.position));
		base.gameObject.SendMessage("PlayPlayerSound", PlayerSounds.PlayerSoundType.SpecialHit);
	}

	private void Start()
	{
		// Both lookups need the tagged objects present when Start runs, before any rage change is
		// reported.
		this.interfaces = GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>();
		this.rageCounter = 0;
		this.rageMaxReached = false;
		this.rageUpdateTime = TimeManager.Instance.MasterSource.TotalTime;
		this.fxManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<EffectsManager>();
	}
}

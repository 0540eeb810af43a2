/*
 * Flashes a character red when it takes a hit and tints it blue while frozen. Awake swaps each
 * material of child skinned and mesh renderers for a new Diffuse material carrying the original
 * name and main texture, and keeps them in flashingMaterials so a tint reaches every part. A hit
 * arms the flash; Update then toggles state on the master clock: On tints red for
 * damageFlashOnTime, the next toggle restores white and ends the flash.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinDamageFx : MonoBehaviour
{
	private enum FlashState
	{
		Off,
		On
	}

	/// <summary>
	/// Seconds the red tint stays before the flash switches back off.
	/// </summary>
	public float damageFlashOnTime = 0.25f;

	public float damageFlashOffTime = 0.15f;

	protected Character character;

	private List<Material> flashingMaterials;

	public List<Material> originalMaterials;

	public List<Material> damageMaterials;

	private int materialsCount;

	private bool isDead;

	private float toggleTimer;

	private bool isFlashing;

	private SkinDamageFx.FlashState state;

	private bool IsTimeToToggle
	{
		get
		{
			return this.toggleTimer <= 0f;
		}
	}

	private void Awake()
	{
		this.toggleTimer = this.damageFlashOnTime;
		this.isFlashing = false;
		this.state = SkinDamageFx.FlashState.Off;
		this.character = base.gameObject.GetComponent<Character>();
		this.SetupMaterials();
	}

	private void SetupFlashingMaterials()
	{
		this.flashingMaterials = new List<Material>();
		SkinnedMeshRenderer[] componentsInChildren = base.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (SkinnedMeshRenderer skinnedMeshRenderer in componentsInChildren)
		{
			foreach (Material item in skinnedMeshRenderer.materials)
			{
				this.flashingMaterials.Add(item);
			}
		}
	}

	private void SetupMaterials()
	{
		this.flashingMaterials = new List<Material>();
		SkinnedMeshRenderer[] componentsInChildren = base.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			for (int j = 0; j < componentsInChildren[i].materials.Length; j++)
			{
				// A plain Diffuse material keeps only the name and main texture of the original;
				// its _Color is what TintMaterials sets.
				Material material = new Material(Shader.Find("Diffuse"));
				material.name = componentsInChildren[i].materials[j].name;
				material.mainTexture = componentsInChildren[i].materials[j].mainTexture;
				// Renderer.materials returns a copy of the array, so the edited array is assigned
				// back whole, and the material is read back from the renderer so the list holds
				// what it actually uses.
				Material[] materials = componentsInChildren[i].materials;
				materials[j] = material;
				componentsInChildren[i].materials = materials;
				this.flashingMaterials.Add(componentsInChildren[i].materials[j]);
			}
		}
		MeshRenderer[] meshRenderers = base.gameObject.GetComponentsInChildren<MeshRenderer>();
		for (int k = 0; k < meshRenderers.Length; k++)
		{
			for (int l = 0; l < meshRenderers[k].materials.Length; l++)
			{
				Material meshMaterial = new Material(Shader.Find("Diffuse"));
				meshMaterial.name = meshRenderers[k].materials[l].name;
				meshMaterial.mainTexture = meshRenderers[k].materials[l].mainTexture;
				Material[] meshMaterials = meshRenderers[k].materials;
				meshMaterials[l] = meshMaterial;
				meshRenderers[k].materials = meshMaterials;
				this.flashingMaterials.Add(meshRenderers[k].materials[l]);
			}
		}
	}

	private void OnStartFrost()
	{
		this.TintMaterials(Color.blue);
	}

	private void OnEndFrost()
	{
		this.TintMaterials(Color.white);
	}

	private void OnNotifyHit(MovelistManager.HitData hitData)
	{
		// Hits are ignored while dead, already flashing, invulnerable to this hit or frozen, so a
		// frost tint is not overwritten by red and white.
		if (this.isDead || this.isFlashing || this.character.CheckIsInvul(hitData) || this.character.IsFrozen)
		{
			return;
		}
		this.isFlashing = true;
		// Zero makes the next Update toggle straight to On.
		this.toggleTimer = 0f;
	}

	private void Update()
	{
		if (this.isFlashing)
		{
			this.UpdateFlash();
		}
	}

	/// <summary>
	/// Order matters: toggle the state, tint to match it, then load that state's duration. With
	/// defaults, a hit turns red on the next frame with 0.25 s on the timer; once that runs out the
	/// toggle turns white and clears isFlashing, giving one red flash per hit.
	/// </summary>
	private void UpdateFlash()
	{
		this.UpdateFlashTimer();
		if (this.IsTimeToToggle)
		{
			this.ToggleDamageState();
			this.ToggleDamageFlash();
			this.ResetFlashTimer();
			if (this.state == SkinDamageFx.FlashState.Off)
			{
				this.isFlashing = false;
			}
		}
	}

	private void UpdateFlashTimer()
	{
		this.toggleTimer -= TimeManager.Instance.MasterSource.DeltaTime;
	}

	private void ToggleDamageFlash()
	{
		if (this.state == SkinDamageFx.FlashState.On)
		{
			this.TintMaterials(Color.red);
		}
		else
		{
			this.TintMaterials(Color.white);
		}
	}

	private void ToggleDamageFlash_SwapMaterials()
	{
		MeshRenderer[] componentsInChildren = base.gameObject.GetComponentsInChildren<MeshRenderer>();
		int damageIndex = 0;
		foreach (MeshRenderer meshRenderer in componentsInChildren)
		{
			for (int j = 0; j < meshRenderer.materials.Length; j++)
			{
				meshRenderer.materials[j].name = this.damageMaterials[damageIndex].name;
				meshRenderer.materials[j] = this.damageMaterials[damageIndex];
				damageIndex++;
			}
		}
	}

	/// <summary>
	/// White is the neutral value used to undo both red and blue tints.
	/// </summary>
	private void TintMaterials(Color tintColor)
	{
		foreach (Material material in this.flashingMaterials)
		{
			material.SetColor("_Color", tintColor);
		}
	}

	private void ToggleDamageState()
	{
		if (this.state == SkinDamageFx.FlashState.Off)
		{
			this.state = SkinDamageFx.FlashState.On;
		}
		else
		{
			this.state = SkinDamageFx.FlashState.Off;
		}
	}

	private void ResetFlashTimer()
	{
		if (this.state == SkinDamageFx.FlashState.On)
		{
			this.toggleTimer = this.damageFlashOnTime;
		}
		else
		{
			this.toggleTimer = this.damageFlashOffTime;
		}
	}

	/// <summary>
	/// Once set, no later hit starts a flash.
	/// </summary>
	private void OnEnemyDead()
	{
		this.isDead = true;
	}
}

/*
 * Flashes an object red once each time it is hit. Awake replaces every material on child
 * MeshRenderers with a new Diffuse material carrying the old name and main texture, and keeps
 * these in flashingMaterials for tinting. A hit zeroes the timer. Update then counts it down on
 * the master clock, toggles the state, tints red or white and reloads the timer. The cycle ends as
 * soon as the state returns to Off, so one hit gives one red flash lasting damageFlashOnTime. Hits
 * during a flash or after OnEnemyDead are ignored.
 */
using System.Collections.Generic;

using UnityEngine;

public class ObjectDamageFx : MonoBehaviour
{
    public float damageFlashOnTime = 0.25f;									// How long to flash the object
    public float damageFlashOffTime = 0.15f;                          // How often to flash on and off

    List<Material> flashingMaterials;

    public List<Material> originalMaterials;
    public List<Material> damageMaterials;                            // Material to flash on object
    int materialsCount;

    bool isDead;

    float toggleTimer;
    bool isFlashing;
    /// <summary>
    /// On tints the materials red, Off tints them white.
    /// </summary>
    enum FlashState
    {
        Off,
        On,
    }
    FlashState state;

    bool IsTimeToToggle
    {
        get
        {
            return (toggleTimer <= 0);
        }
    }

    void Awake()
    {
        toggleTimer = damageFlashOnTime;
        isFlashing = false;
        state = FlashState.Off;

        SetupMaterials();
    }

    void SetupFlashingMaterials()
    {
        flashingMaterials = new List<Material>();
        MeshRenderer[] meshRenderers = this.gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            foreach (Material mat in meshRenderer.materials)
            {
                flashingMaterials.Add(mat);
            }

        }
    }

    void SetupMaterials()
    {

        flashingMaterials = new List<Material>();
        MeshRenderer[] meshRenderers = this.gameObject.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshRenderers.Length; ++i)
        {
            for (int j = 0; j < meshRenderers[i].materials.Length; ++j)
            {
                // The new material keeps only the name and main texture. Renderer.materials
                // returns a copy of the array, so the edited array has to be assigned back whole.
                Material mat = new Material(Shader.Find("Diffuse"));
                mat.name = meshRenderers[i].materials[j].name;
                mat.mainTexture = meshRenderers[i].materials[j].mainTexture;
                Material[] materials = meshRenderers[i].materials;
                materials[j] = mat;
                meshRenderers[i].materials = materials;
                flashingMaterials.Add(meshRenderers[i].materials[j]);


            }

        }

    }

    void OnNotifyHit(MovelistManager.HitData hitData)
    {
        if (isDead || isFlashing)
            return;
        isFlashing = true;
        // A zero timer makes the next Update toggle straight to On.
        toggleTimer = 0;
    }

    void Update()
    {
        if (isFlashing)
        {
            UpdateFlash();
        }
    }

    void UpdateFlash()
    {
        UpdateFlashTimer();

        // Trace: a hit makes the next frame toggle to On (red, timer 0.25). About 0.25 s later it
        // toggles to Off (white) and flashing stops, so the reloaded off time does not delay
        // anything.
        if (IsTimeToToggle)
        {
            ToggleDamageState();

            ToggleDamageFlash();

            ResetFlashTimer();

            if (state == FlashState.Off)
                isFlashing = false;
        }
    }

    void UpdateFlashTimer()
    {
        toggleTimer -= TimeManager.Instance.MasterSource.DeltaTime;
    }

    void ToggleDamageFlash()
    {
        if (state == FlashState.On)
        {

            TintMaterials(Color.red);
        }
        else
        {
            TintMaterials(Color.white);
        }
    }

    /// <summary>
    /// Walks every material slot of every renderer with one running index into damageMaterials, so
    /// that list needs at least as many entries as there are slots in total.
    /// </summary>
    void ToggleDamageFlash_SwapMaterials()
    {
        // Get all flashing game objects and replace with damage materials
        MeshRenderer[] meshRenderers = this.gameObject.GetComponentsInChildren<MeshRenderer>();

        int i = 0;

        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            for (int j = 0; j < meshRenderer.materials.Length; ++j)
            {
                meshRenderer.materials[j].name = damageMaterials[i].name;
                meshRenderer.materials[j] = damageMaterials[i];
                ++i;
            }
        }
    }

    void TintMaterials(Color tintColor)
    {
        foreach (Material mat in flashingMaterials)
        {
            // Diffuse uses _Color as the tint multiplied with the texture, so white restores the
            // plain texture.
            mat.SetColor("_Color", tintColor);
        }
    }

    void ToggleDamageState()
    {
        if (state == FlashState.Off)
        {
            state = FlashState.On;
        }
        else
        {
            state = FlashState.Off;
        }
    }

    void ResetFlashTimer()
    {
        if (state == FlashState.On)
        {
            toggleTimer = damageFlashOnTime;
        }
        else
        {
            toggleTimer = damageFlashOffTime;
        }
    }

    /// <summary>
    /// Blocks new flashes after death; a flash already running still finishes.
    /// </summary>
    void OnEnemyDead()
    {
        isDead = true;
    }
}

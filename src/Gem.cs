/*
 * Runs a gem pickup that falls under physics gravity from a GemsManager spawner and expires on a
 * timer. On its first ground contact it gets a random sideways push and starts its blades
 * particles. In the last 4 seconds of its totalGemTime lifetime it blinks faster and faster. A
 * single hit broadcasts an explosion and deactivates it. Deactivation, by hit or by timeout,
 * broadcasts OnGemFree with the spawner index, which frees that spawner and removes the radar
 * marker. gameManager is only assigned in OnLevelStarted, which must come before OnSpawn.
 */
using System;

using UnityEngine;

public class Gem : MonoBehaviour
{
    protected float startY;
    protected AS2_GameManager gameManager;
    protected BonusManager bonusManager;

    public GameObject gfxMdl;

    public bool IsActive
    {
        get
        {
            return isActive;
        }
    }

    protected bool isActive;
    protected float energy;

    protected int spawnIdx;

    protected bool landed;
    protected bool blinking;
    protected bool gemShown;
    protected TrailRenderer trail;

    /// <summary>
    /// -1 means the lifetime clock is not running, and Update does nothing further.
    /// </summary>
    protected float gemStartTime = -1;
    protected float nextBlinkTime = -1;
    /// <summary>
    /// Lifetime in seconds; blinking starts 4 seconds before the end.
    /// </summary>
    protected float totalGemTime = 13.5f;

    public ParticleSystem blades;

    public void OnSpawn(Vector3 spawnPosition, int _spawnIdx)
    {
        gfxMdl.SetActiveRecursively(true);
        spawnIdx = _spawnIdx;
        isActive = true;

        collider.enabled = true;
        // Gravity is on only while active; Start and OnDeactivate turn it off so pooled gems stay
        // where they are.
        rigidbody.useGravity = true;
        blinking = false;

        trail.enabled = true;

        gemStartTime = TimeManager.Instance.MasterSource.TotalTime;
        gameObject.transform.position = spawnPosition;
        blades.Stop();

        // Energy is set per difficulty as for bonuses, but OnNotifyHit ignores it, so one hit
        // removes the gem.
        switch (gameManager.CurrentDifficult)
        {
            case AS2_GameManager.GameDifficults.Easy:
                energy = 160;
                break;
            case AS2_GameManager.GameDifficults.Medium:
                energy = 200;
                break;
            case AS2_GameManager.GameDifficults.Hard:
                energy = 240;
                break;
            case AS2_GameManager.GameDifficults.Expert:
                energy = 280;
                break;

        }

        landed = false;


    }

    void OnDeactivate()
    {
        gfxMdl.SetActiveRecursively(false);
        trail.enabled = false;

        isActive = false;
        collider.enabled = false;
        rigidbody.useGravity = false;

        // Sent on every deactivation here, whether by hit or timeout; Start sets the same idle
        // state without this broadcast.
        LevelRoot.Instance.BroadcastMessage("OnGemFree", spawnIdx);

        blades.Stop();

    }

    void OnNotifyHit(MovelistManager.HitData hitData)
    {
        LevelRoot.Instance.BroadcastMessage("OnGemExplosion", transform.position);
        transform.gameObject.SendMessage("OnDeactivate");
    }

    void OnTriggerEnter(Collider other)
    {

    }
    private void Awake()
    {
        bonusManager = transform.parent.GetComponent<BonusManager>();
        trail = transform.GetComponent<TrailRenderer>();
    }
    private void Start()
    {
        gfxMdl.SetActiveRecursively(false);
        trail.enabled = false;
        isActive = false;
        collider.enabled = false;
        rigidbody.useGravity = false;
        blades.Stop();
    }

    void OnLevelStarted()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();


    }
    void OnCollisionEnter(Collision coll)
    {
        // The landing sound plays on every ground contact, but the push below is applied only on
        // the first contact of each spawn.
        if (coll.transform.name.Contains("Ground"))
        {
            gameObject.SendMessage("PlayObjectSound", ObjectSounds.ObjectSoundsType.Landing);
        }
        if (landed)
        {
            return;
        }
        if (coll.transform.name.Contains("Ground"))
        {
            landed = true;
            // The x force is 28 to 30 with a random sign; zForce is 0, so the push is always
            // purely along x.
            float force = 28 + UnityEngine.Random.Range(0, 10000) % 3;
            float xMult = 1;
            if (UnityEngine.Random.Range(0, 10000) % 2 == 0)
            {
                xMult = -1;
            }
            float zMult = 1;
            if (UnityEngine.Random.Range(0, 10000) % 2 == 0)
            {
                zMult = -1;
            }

            float zForce = 0;

            blades.Play();
            rigidbody.AddForce(new Vector3(force * xMult, 0, zForce * zMult));

        }

    }
    void Update()
    {
        if (!isActive)
            return;

        float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
        float totalTime = TimeManager.Instance.MasterSource.TotalTime;

        float activeTime = totalTime - gemStartTime;

        // The -1 guard runs after activeTime is computed, so that value is discarded once the gem
        // has expired.
        if (gemStartTime < 0)
            return;

        // Blinking starts once the gem has been active more than 9.5 seconds (13.5 - 4).
        if (gemStartTime > 0 && activeTime > (totalGemTime - 4) && !blinking)
        {
            blinking = true;
            gemShown = true;
            nextBlinkTime = totalTime;
        }
        if (blinking && totalTime > nextBlinkTime)
        {
            // The interval shrinks with age. At activeTime 10 it is 0.46 - 0.24 = 0.22 s, and at
            // 13.5 it is about 0.136 s. When the gem is visible here it is about to be hidden, so
            // the hidden phase is scaled by 0.86, e.g. 0.22 becomes about 0.19 s.
            float newBlinkTime = 0.46f;

            newBlinkTime -= activeTime * 0.024f;

            if (gemShown)
            {
                newBlinkTime *= 0.86f;
            }

            nextBlinkTime = totalTime + newBlinkTime;

            gemShown = !gemShown;

            gfxMdl.SetActiveRecursively(gemShown);
        }


        // Expiry waits for a hidden phase of the blink, so the gem vanishes while already
        // invisible. Resetting gemStartTime stops further Update work.
        if (gemStartTime > 0 && activeTime > totalGemTime && !gemShown)
        {
            gemStartTime = -1;
            transform.gameObject.SendMessage("OnDeactivate");
        }
    }


}

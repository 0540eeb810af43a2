/*
 * Runs a parachuting bonus pickup that BonusManager places at one of its spawners and that can be
 * shot down. After OnSpawn it falls straight down at a fixed rate until it reaches height 0, then
 * starts its blades particles and the parachute animation once. Each hit subtracts damage from an
 * energy pool set by difficulty. When the pool runs out it broadcasts its spawner index and
 * position to the level and deactivates itself, which makes it free for reuse. gameManager is only
 * assigned in OnLevelStarted, so that message must arrive before OnSpawn.
 */
using UnityEngine;

public class Bonus : MonoBehaviour
{
    protected float startY;
    protected AS2_GameManager gameManager;
    protected BonusManager bonusManager;

    public GameObject gfxMdl;
    public GameObject parachuteMdl;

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

    public ParticleSystem blades;

    /// <summary>
    /// BonusManager calls this on an inactive instance, and every per-spawn field is reset here so
    /// a reused instance starts fresh.
    /// </summary>
    public void OnSpawn(Vector3 spawnPosition, int _spawnIdx)
    {
        gfxMdl.SetActiveRecursively(true);
        parachuteMdl.SetActiveRecursively(true);
        spawnIdx = _spawnIdx;
        isActive = true;

        collider.enabled = true;
        gameObject.transform.position = spawnPosition;
        blades.Stop();

        parachuteMdl.GetComponent<Animation>().Play();
        // The clip is rewound to its start and frozen at speed 0 while falling; Update unfreezes
        // it at 1.1 on landing.
        parachuteMdl.GetComponent<Animation>()["Parachute_fly"].normalizedTime = 0;
        parachuteMdl.GetComponent<Animation>()["Parachute_fly"].speed = 0f;


        // Energy grows with difficulty in steps of 40, from 160 on Easy to 280 on Expert; there is
        // no default branch, so any other value keeps the previous energy.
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


        transform.gameObject.SendMessage("OnLockShakeObject");
    }

    /// <summary>
    /// Also used as the idle state: Start calls it so the pooled bonus is hidden and cannot be hit
    /// before its first spawn.
    /// </summary>
    void OnDeactivate()
    {
        gfxMdl.SetActiveRecursively(false);
        parachuteMdl.SetActiveRecursively(false);
        isActive = false;
        collider.enabled = false;
        blades.Stop();

    }

    void OnNotifyHit(MovelistManager.HitData hitData)
    {
        // Example: on Easy (160) two hits of 80 damage leave 80 and then 0, and the second one
        // destroys the bonus because the check is <= 0.
        energy -= hitData.moveData.damage;
        gameManager.SendMessage("OnAccuracyShootHit");

        if (energy <= 0)
        {
            gameObject.SendMessage("OnCrashed");
            energy = 0;
            // With the collider off, further hits stop reaching the bonus while it is being
            // removed.
            collider.enabled = false;
            // BonusManager handles OnBonusHit by moving spawnIdx back to its free list and
            // choosing a weapon swap.
            LevelRoot.Instance.BroadcastMessage("OnBonusHit", spawnIdx);
            LevelRoot.Instance.BroadcastMessage("OnBonusExplosion", transform.position);
            transform.gameObject.SendMessage("OnDeactivate");
        }
    }

    void OnTriggerEnter(Collider other)
    {

    }
    private void Awake()
    {
        bonusManager = transform.parent.GetComponent<BonusManager>();
    }
    private void Start()
    {
        OnDeactivate();
    }

    void OnLevelStarted()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();


    }
    void Update()
    {
        if (!isActive)
            return;

        float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
        float totalTime = TimeManager.Instance.MasterSource.TotalTime;

        float y = gameObject.transform.position.y;

        // The fall rate is 4 units per second of master-clock time, so a bonus spawned at y = 20
        // lands after 5 seconds.
        if (y > 0)
        {
            y -= deltaTime * 4;
        }
        else
        {
            // y is clamped to 0 so the bonus never sinks, and the landed flag makes the landing
            // effects run only once per spawn.
            y = 0;
            if (!landed)
            {
                landed = true;
                transform.gameObject.SendMessage("OnResetShakePos");

                parachuteMdl.GetComponent<Animation>()["Parachute_fly"].speed = 1.1f;
                blades.Play();
            }
        }

        gameObject.transform.position = new Vector3(gameObject.transform.position.x, y, gameObject.transform.position.z);

    }
}

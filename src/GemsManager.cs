/*
 * Schedules gem pickups with the same free/used spawner bookkeeping as bonuses, using the child
 * Gem components as a pool. Update spawns when the scheduled time passes, the game is not over and
 * a spawner is free. No gems spawn once gameplay has run 150 seconds. A spawner returns to the
 * free list when a Gem deactivates and broadcasts OnGemFree. The double-gem mode shortens both the
 * first wait and the later intervals.
 */
using System.Collections.Generic;

using UnityEngine;

public class GemsManager : MonoBehaviour
{
    public Transform[] bonusSpawners;

    protected AS2_GameManager gameManager;
    protected AS2_Interface interfaces;

    protected float nextBonusSpawnTime = -1;

    protected Gem[] bonuses;

    protected List<int> freeSpawnersIdxs = new List<int>();
    protected List<int> usedSpawnersIdxs = new List<int>();

    protected int prevBonusWeaponIdx;
    protected int prevPrevBonusWeaponIdx;

    void OnStartGameplay()
    {
        // The first gem comes 9 to 13 seconds after gameplay starts. In double-gem mode the
        // remaining wait is cut by 20%, e.g. 10 s becomes 8 s.
        nextBonusSpawnTime = TimeManager.Instance.MasterSource.TotalTime + 9 + Random.Range(0, 1000) % 5;

        if (gameManager.IsDoubleGem)
        {
            nextBonusSpawnTime -= (nextBonusSpawnTime - TimeManager.Instance.MasterSource.TotalTime) * 0.2f;
        }
    }

    void OnExitGame()
    {

    }

    void OnReset()
    {

    }

    void IngameStarted()
    {

    }

    void OnLevelStarted()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();
    }

    void SpawnBonus()
    {
        float gameplayTime = TimeManager.Instance.MasterSource.TotalTime - gameManager.StartGameplayTime;

        // 150 seconds counted from the game manager's StartGameplayTime.
        bool isAfter2MinutesAndHalf = gameplayTime > 2.5f * 60;

        if (interfaces.State != AS2_Interface.IngamePage || isAfter2MinutesAndHalf)
        {
            return;
        }
        // Update only calls this with at least one free spawner.
        int spawnerIdx = Random.Range(0, 1000) % freeSpawnersIdxs.Count;
        int spawnIdx = freeSpawnersIdxs[spawnerIdx];
        freeSpawnersIdxs.Remove(spawnIdx);
        usedSpawnersIdxs.Add(spawnIdx);

        for (int i = 0; i < bonuses.Length; ++i)
        {
            Gem bonus = bonuses[i];
            if (!bonus.IsActive)
            {
                bonus.OnSpawn(bonusSpawners[spawnIdx].transform.position, spawnIdx);
                LevelRoot.Instance.BroadcastMessage("OnGemSpawned", bonusSpawners[spawnIdx].transform.position, SendMessageOptions.DontRequireReceiver);
                break;

            }

        }
    }

    void OnGemFree(int spawnIdx)
    {
        usedSpawnersIdxs.Remove(spawnIdx);
        freeSpawnersIdxs.Add(spawnIdx);
    }

    void Awake()
    {
        // Passing true includes inactive gems in the pool.
        bonuses = transform.GetComponentsInChildren<Gem>(true);

        for (int i = 0; i < bonusSpawners.Length; ++i)
        {
            freeSpawnersIdxs.Add(i);
        }
    }

    void Start()
    {
        interfaces = GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>();
    }
    void Update()
    {
        float totalTime = TimeManager.Instance.MasterSource.TotalTime;

        if (totalTime > nextBonusSpawnTime && nextBonusSpawnTime > 0 && gameManager.GameOverType == AS2_GameManager.GameOverTypes.None && freeSpawnersIdxs.Count > 0)
        {
            SpawnBonus();

            // % 6 gives 0..5, so the next gem comes after 23.5 to 28.5 s, or 16.5 to 21.5 s in
            // double-gem mode.
            nextBonusSpawnTime = totalTime + 23.5f + Random.Range(0, 1000) % 6;
            if (gameManager.IsDoubleGem)
            {
                nextBonusSpawnTime -= 7;
            }

        }

    }
}

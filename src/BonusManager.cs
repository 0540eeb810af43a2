/*
 * Decides when and where bonus pickups appear and what weapon a destroyed bonus grants. Awake
 * gathers the child Bonus components as a pool and marks every spawner index free. Once
 * OnStartGameplay schedules the first time, Update spawns whenever that time passes, the game is
 * not over and a spawner is free, then reschedules by difficulty. Spawning moves a spawner index
 * from the free list to the used list. The OnBonusHit broadcast from a destroyed Bonus moves it
 * back and sends OnSwapWeapon. The obstacle grid is rasterized after each spawn and each release,
 * so the grid is rebuilt with the bonus placed or removed.
 */
using System.Collections.Generic;

using UnityEngine;

public class BonusManager : MonoBehaviour
{
    public Transform[] bonusSpawners;

    protected AS2_GameManager gameManager;
    protected AS2_Interface interfaces;

    /// <summary>
    /// -1 means nothing is scheduled; Update requires a positive value, so no bonus spawns before
    /// OnStartGameplay.
    /// </summary>
    protected float nextBonusSpawnTime = -1;

    protected Bonus[] bonuses;

    protected List<int> freeSpawnersIdxs = new List<int>();
    protected List<int> usedSpawnersIdxs = new List<int>();

    protected int prevBonusWeaponIdx;
    protected int prevPrevBonusWeaponIdx;

    protected bool isFirstBonusCollected;

    protected ObstacleGridComponent obstacleGridComponent;

    void OnStartGameplay()
    {
        // Random.Range(0, 1000) gives 0..999 and % 5 maps it to 0..4, so the first bonus comes 11
        // to 15 seconds after gameplay starts.
        nextBonusSpawnTime = TimeManager.Instance.MasterSource.TotalTime + 11 + Random.Range(0, 1000) % 5;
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

        // Outside the ingame page the spawn is dropped, not delayed, because Update reschedules
        // after calling this either way.
        if(interfaces.State != AS2_Interface.IngamePage)
        {
            return;
        }
        // A random position in the free list is chosen; Update only calls this when the list has
        // at least one entry.
        int spawnerIdx = Random.Range(0, 1000) % freeSpawnersIdxs.Count;
        int spawnIdx = freeSpawnersIdxs[spawnerIdx];
        freeSpawnersIdxs.Remove(spawnIdx);
        usedSpawnersIdxs.Add(spawnIdx);

        for (int i = 0; i < bonuses.Length; ++i)
        {
            Bonus bonus = bonuses[i];
            if (!bonus.IsActive)
            {
                // The first inactive bonus in the pool takes the spawn, so at most one bonus
                // appears per call.
                bonus.OnSpawn(bonusSpawners[spawnIdx].transform.position, spawnIdx);
                LevelRoot.Instance.BroadcastMessage("OnBonusSpawned", bonusSpawners[spawnIdx].transform.position, SendMessageOptions.DontRequireReceiver);
                obstacleGridComponent.Rasterize();
                break;

            }

        }
    }

    void OnBonusHit(int spawnIdx)
    {
        usedSpawnersIdxs.Remove(spawnIdx);
        freeSpawnersIdxs.Add(spawnIdx);
        obstacleGridComponent.Rasterize();

        // 0..7, so the first pick is weapon 2..9.
        int rndWeaponToSpawnIdx = (Random.Range(0, 1000) % 8);

        int bonusSpawnWeapon = 2 + rndWeaponToSpawnIdx;

        // The very first bonus destroyed always gives weapon 9, and a PlayerPrefs flag stops later
        // sessions from repeating this.
        if (!isFirstBonusCollected)
        {
            bonusSpawnWeapon = 9;
            isFirstBonusCollected = true;
            PlayerPrefs.SetInt("firstBonus", 1);
            PlayerPrefs.Save();
        }


        // A pick equal to either of the last two is rerolled once within 2..7 and not checked
        // again. Example: with prev 5 and prevPrev 3, a roll of 5 is replaced by a fresh value
        // from 2 to 7.
        if (bonusSpawnWeapon == prevBonusWeaponIdx || bonusSpawnWeapon == prevPrevBonusWeaponIdx)
        {
            Debug.Log("SAME AS BEFORE" + bonusSpawnWeapon + "prev" + prevBonusWeaponIdx + "prevprev" + prevPrevBonusWeaponIdx);
            rndWeaponToSpawnIdx = (Random.Range(0, 1000) % 6);
            bonusSpawnWeapon = 2 + rndWeaponToSpawnIdx;
        }

        LevelRoot.Instance.BroadcastMessage("OnSwapWeapon", bonusSpawnWeapon);

        // Shifts the two-entry history that the repeat check above reads.
        prevPrevBonusWeaponIdx = prevBonusWeaponIdx;
        prevBonusWeaponIdx = bonusSpawnWeapon;


    }



    void Awake()
    {
        obstacleGridComponent = GameObject.FindGameObjectWithTag("PathGrid").GetComponent<ObstacleGridComponent>();

        // Passing true includes inactive children, so bonuses hidden by OnDeactivate still join
        // the pool.
        bonuses = transform.GetComponentsInChildren<Bonus>(true);

        for (int i = 0; i < bonusSpawners.Length; ++i)
        {
            freeSpawnersIdxs.Add(i);
        }

        // Restores whether the first-bonus reward was already given in an earlier session.
        isFirstBonusCollected = 1 == PlayerPrefs.GetInt("firstBonus", 0);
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

            // Interval by difficulty: Easy 22-26 s, Medium 23-27 s, Hard 25-29 s, Expert 26-30 s
            // after the current time.
            switch (gameManager.CurrentDifficult)
            {
                case AS2_GameManager.GameDifficults.Easy:
                    nextBonusSpawnTime = totalTime + 22 + Random.Range(0, 1000) % 5;
                    break;
                case AS2_GameManager.GameDifficults.Medium:
                    nextBonusSpawnTime = totalTime + 23 + Random.Range(0, 1000) % 5;
                    break;
                case AS2_GameManager.GameDifficults.Hard:
                    nextBonusSpawnTime = totalTime + 25 + Random.Range(0, 1000) % 5;
                    break;
                case AS2_GameManager.GameDifficults.Expert:
                    nextBonusSpawnTime = totalTime + 26 + Random.Range(0, 1000) % 5;
                    break;

            }

        }

    }
}

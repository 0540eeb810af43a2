/*
 * Plays ambient clips in shuffled rotation at random intervals once the game has left its Start
 * state. Awake builds a list of clip indices and shuffles it. Update walks through that list,
 * reshuffles it when it runs out, and waits a base delay plus a random extra between clips.
 * EnableIngameSounds resets that wait from the master time source.
 */
using System.Collections.Generic;
using UnityEngine;

public class AS2_LevelSoundsManager : MonoBehaviour
{
    public AudioClip[] randomSounds;
    public bool randomSoundsEnabled;
    protected AudioSource randomSource;
    protected List<int> randomSoundsList;
    protected bool ingameSoundsEnabled;
    protected AS2_Interface fkInterface;
    protected AS2_GameManager gameManager;
    protected AS2_SoundsManager gameSoundsManager;

    public float randomSoundsBaseDelay = 10f;
    public float randomSoundsRandomDelay = 10f;

    /// <summary>
    /// Position in randomSoundsList; it starts at -1 so the first increment lands on 0.
    /// </summary>
    protected int randomSndIdx = -1;
    /// <summary>
    /// Master-time moment for the next clip; at -1 the first clip can play on the first frame that
    /// gets past the Start check.
    /// </summary>
    protected float nextRandomSndTime = -1f;

    private void OnStartFinalScene()
    {
    }

    private void OnReset()
    {
    }

    private void OnFinished()
    {
    }

    private void OnTimeout()
    {
    }

    private void StopAllSources()
    {
        randomSource.Stop();
    }

    private void StopAmbientSounds()
    {
    }

    private void PlayIngameMusic()
    {
    }

    /// <summary>
    /// Shuffles in place by swapping each slot with a random later one, never with itself, so every
    /// element leaves its place when there are two or more. Lists of 0 or 1 come back unchanged,
    /// and the same list object is returned.
    /// </summary>
    protected List<int> ShuffleIndices(List<int> indicesList)
    {
        for (int i = 0; i < indicesList.Count - 1; i++)
        {
            int randomIndex = UnityEngine.Random.Range(i + 1, indicesList.Count);

            int swapFirst = indicesList[i];
            int swapSecond = indicesList[randomIndex];

            indicesList[i] = swapSecond;
            indicesList[randomIndex] = swapFirst;
        }

        return indicesList;
    }

    private void Awake()
    {
        randomSource = gameObject.AddComponent<AudioSource>();
        randomSource.volume = 0.7f;
        randomSource.playOnAwake = false;
        randomSource.loop = false;

        randomSoundsList = new List<int>();

        // The list holds 0 to n-1, and clips are played by looking these indices up in
        // randomSounds.
        for (int i = 0; i < randomSounds.Length; i++)
        {
            randomSoundsList.Add(i);
        }

        randomSoundsList = ShuffleIndices(randomSoundsList);

        for (int i = 0; i < randomSounds.Length; i++)
        {
            Debug.Log("randomSoundsList " + i + " " + randomSoundsList[i]);
        }

        randomSndIdx = -1;
    }

    private void EnableIngameSounds(bool state)
    {
        this.ingameSoundsEnabled = state;

        // With the defaults, the next clip comes 10 to 20 seconds after now.
        nextRandomSndTime = TimeManager.Instance.MasterSource.TotalTime + randomSoundsBaseDelay + UnityEngine.Random.Range(0f, randomSoundsRandomDelay);
    }

    private void FadeIntro()
    {
    }

    void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();
        fkInterface = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AS2_Interface>();
        gameSoundsManager = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AS2_SoundsManager>();
    }

    // Update is called once per frame
    void Update()
    {
        float now = TimeManager.Instance.MasterSource.TotalTime;
        float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;

        if (gameManager.GameState == AS2_GameManager.GameStates.Start)
        {
            return;
        }

        if (randomSoundsEnabled)
        {
            // An empty clip array gives an empty list, and nothing plays.
            if (randomSoundsList.Count == 0) return;

            if (now > nextRandomSndTime)
            {
                randomSndIdx++;

                // After the whole list has played it is reshuffled, so each clip plays once per
                // round.
                if (randomSndIdx >= randomSoundsList.Count)
                {
                    randomSoundsList = ShuffleIndices(randomSoundsList);
                    randomSndIdx = 0;
                }

                int idx = randomSoundsList[randomSndIdx];

                randomSource.clip = randomSounds[idx];
                SoundsManager.Instance.PlayMusicSource(randomSource);

                nextRandomSndTime = now + randomSoundsBaseDelay + UnityEngine.Random.Range(0f, randomSoundsRandomDelay);
            }
        }
    }

    private void ResetTimer()
    {
    }
}

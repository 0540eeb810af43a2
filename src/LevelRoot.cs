using UnityEngine;

// The root object of the game (LevelRoot): everything lives under it, so that its BroadcastMessage reaches the whole game.
// Its children are GameManagers, Interface and the content of the level being played.
public class LevelRoot : MonoBehaviour
{
	protected static LevelRoot instance;

	public static LevelRoot Instance { get { return instance; } }

	void Awake()
	{
		// The last LevelRoot to wake becomes the instance, and it survives level loads.
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// sent by the Interface before a new level loads: the previous level's content goes
	void OnLoadNewLevel()
	{
		foreach (Transform child in transform)
		{
			// Only the children tagged GameManagers or Interface survive; everything else under
			// the root is destroyed.
			if (!child.CompareTag("GameManagers") && !child.CompareTag("Interface"))
				Destroy(child.gameObject);
		}
	}
}

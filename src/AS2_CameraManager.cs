using UnityEngine;

// The MainCamera's state machine: the camera follows the player (FollowCharacter) until the final scene,
// which FinalSceneCamera runs through its OnFinalSceneCameraEnter/Exec/Exit.
public class AS2_CameraManager : FiniteStateMachine
{
	protected const int Following = 0;
	protected const int FinalScene = 1;

	void Awake()
	{
		// Following needs no work on enter or exit, so one empty function serves for both
		FSMObject.Function empty = delegate
		{
		};
		fsmObject.AddState(Following, empty, OnFollowingExec, empty);
		fsmObject.AddState(FinalScene, OnFinalSceneEnter, OnFinalSceneExec, OnFinalSceneExit);
	}

	void Start()
	{
		// set in Start, after Awake has added both states
		State = Following;
	}

	void OnFollowingExec(FSMObject self, float time)
	{
		// SendMessage reaches only the components on this camera object, such as FollowCharacter;
		// with no receiver it logs an error
		SendMessage("OnFollowCharacterExec", time);
	}

	void OnFinalSceneEnter(FSMObject self, float time)
	{
		SendMessage("OnFinalSceneCameraEnter", time);
	}

	void OnFinalSceneExec(FSMObject self, float time)
	{
		SendMessage("OnFinalSceneCameraExec", time);
	}

	void OnFinalSceneExit(FSMObject self, float time)
	{
		SendMessage("OnFinalSceneCameraExit", time);
	}

	// broadcast when the last NPC dies
	void OnStartFinalScene()
	{
		State = FinalScene;
	}

	// sent by FinalSceneCamera when the scene is over: the camera follows again and the whole game hears that
	// the level is completed (this broadcast comes back here, when the state is already Following)
	void OnFinalSceneFinished()
	{
		if (State != FinalScene)
			return;
		State = Following;
		// the state is back at Following before the broadcast goes out, so when it reaches this
		// object again the guard above stops it
		LevelRoot.Instance.BroadcastMessage("OnFinalSceneFinished", SendMessageOptions.DontRequireReceiver);
	}
}

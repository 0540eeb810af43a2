using UnityEngine;

// A MonoBehaviour run by a state machine of int states (the Interface's pages, the camera's modes):
// each frame runs the current state's exec.
public class FiniteStateMachine : MonoBehaviour
{
	/// <summary>
	/// only closes DALTETEC's generic state machine over its own type with int states
	/// </summary>
	public class FSMObject : DALTETEC.Core.FSM.Object<FSMObject, int>
	{
	}

	protected FSMObject fsmObject = new FSMObject();

	public int State
	{
		get { return fsmObject.State; }
		set { fsmObject.State = value; }
	}

	// runs the current state's exec once more in this frame (after the player has moved)
	public void ForceUpdate()
	{
		fsmObject.Update();
	}

	void Update()
	{
		fsmObject.Update();
	}
}

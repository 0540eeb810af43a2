using UnityEngine;

// A prop of the level (child of ObjectsManager): a table, barrel, crate or bottle that the characters aim at,
// grab and throw, and that crashes.
public class SAB2_Object : MonoBehaviour {
	/// <summary>
	/// The handlers below set the state whatever it was before. Nothing checks the order.
	/// </summary>
	public enum ObjectStates {
		idle,
		grabbed,
		launched,
		crashed
	}

	public enum ObjectTypes {
		table,
		barrel,
		crate,
		bottle
	}

	public ObjectStates objectState = ObjectStates.idle;
	public ObjectTypes objectType;
	public float radius = 1f;

	protected Character grabbedBy;
	protected Character aimedBy;
	protected Vector3 launchDir;

	public Character GrabbedBy { get { return grabbedBy; } }
	public Character AimedBy { get { return aimedBy; } }
	public float Radius { get { return radius; } }
	public Vector3 LaunchDir { get { return launchDir; } }

	void OnAimedBy(Character npc) {
		aimedBy = npc;
	}

	/// <summary>
	/// A grab clears the aim. Needs an object tagged ObjectsManager.
	/// </summary>
	void OnNotifyGrabbed(Character who) {
		grabbedBy = who;
		aimedBy = null;
		objectState = ObjectStates.grabbed;
		GameObject.FindGameObjectWithTag("ObjectsManager").SendMessage("OnObjectHasBeenGrabbed", this);
	}

	void OnLaunched(Vector3 direction) {
		launchDir = direction;
		objectState = ObjectStates.launched;
	}

	/// <summary>
	/// A hit and a crash both end in crashed.
	/// </summary>
	void OnNotifyHasHit() {
		objectState = ObjectStates.crashed;
	}

	void OnCrashed() {
		objectState = ObjectStates.crashed;
	}
}

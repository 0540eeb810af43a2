using UnityEngine;


public class BossBombMarker : MonoBehaviour {
	
	protected Transform prevParentTr;
	
	protected Vector3 originalPosition;
	protected Quaternion originalRotation;
	protected Vector3 originalScale;
	
	
	// Use this for initialization
	void Awake () {

		// remember the initial reference
		prevParentTr = transform.parent;
		
		originalPosition = transform.localPosition;
		originalRotation = transform.localRotation;
		originalScale = transform.localScale;
		
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	/// <summary>
	/// Detached so the marker stays at the target while its parent moves.
	/// </summary>
	private void OnPlaceMarker( Vector3 targetPos ) {
		
		transform.parent = null;
		transform.position = targetPos;
		
	}


	private void OnResetMarker() {
		
		// The parent is restored before the saved local pose so that the pose applies relative to
		// it.
		transform.parent = prevParentTr;
		
		transform.localPosition = originalPosition;
		transform.localRotation = originalRotation;
		transform.localScale = originalScale;
		
	}		
	
}

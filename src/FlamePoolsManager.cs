using UnityEngine;


public class FlamePoolsManager : MonoBehaviour {
	
	protected FlamePool[] flames;

	// Use this for initialization
	void Awake () {
	
		// Passing true includes inactive children, which are the idle pools.
		flames = transform.GetComponentsInChildren<FlamePool>( true );
		
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	private void OnNewFlamePool( Vector3 startPos ) {
		
		// Uses the last idle pool found. If every pool is burning, the request is dropped.
		for( int i=flames.Length-1; i>=0; i-- ) {
			
			if( flames[i].IsFlameActive==false ) {
				flames[i].SendMessage( "OnActivatePool", startPos );
				break;
			}
			
		}
		
	}
	
	
}

using UnityEngine;


public class FrozenCubesManager : MonoBehaviour {

	protected FrozenCube[] cubes;

	// Use this for initialization
	void Awake () {

		cubes = transform.GetComponentsInChildren<FrozenCube>( true );
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	private void OnNewFrostEffect( Character character ) {
		
		for( int i=cubes.Length-1; i>=0; i-- ) {
			
			// if the cube is not active, use it
			if( cubes[i].gameObject.active==false ) {
				
				cubes[i].gameObject.SetActiveRecursively( true );
				cubes[i].SendMessage( "OnActivateCube", character );
				break;
				
			}
			
		}		
		
	}
	
	
}

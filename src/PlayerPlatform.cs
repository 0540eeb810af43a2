/*
 * Holds three Transforms assigned in the Inspector, marking a platform's center and two opposite
 * corners, and exposes only the center through a read-only property.
 */
using UnityEngine;

public class PlayerPlatform : MonoBehaviour
{
    public Transform centerRef;
    public Transform bottomLeftRef;
    public Transform topRightRef;
	
    //  accessors
    public Transform CenterRef { get { return centerRef; } }
	
	
	
	
	
	
	
	/////////////////////////////////////////////////////
	// MonoBehaviour implementation
	
    private void Awake()
	{}
	
	private void Start()
	{}
	
	private void Update() 
	{}
}

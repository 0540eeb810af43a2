/*
 * Tags an object with a grabbable category and reports whether it counts as a character or as the
 * human player. Awake caches any Character component on the same object for CharacterRef.
 */
using UnityEngine;

public class GrabbableItem : MonoBehaviour {

    protected Character characterRef;

    public enum GrabbableTypes : int
    {
        CharacterNPC = 0,
        CharacterPLAYER,
        ObjectSmall,
        ObjectBig
    }

    /// <summary>
    /// If the Inspector leaves this unset, the object counts as a big object, so IsACharacter and
    /// IsHumanPlayer are both false.
    /// </summary>
    public GrabbableTypes grabbableType = GrabbableTypes.ObjectBig;


    /***********************************************
    * PROPERTIES
    * *********************************************/
    public bool IsHumanPlayer
    {
        get
        {
            return grabbableType == GrabbableTypes.CharacterPLAYER;
        }
    }


    public bool IsACharacter
    {
        get
        {
            // Both the NPC and the player categories count as characters; the two object
            // categories do not.
            return grabbableType == GrabbableTypes.CharacterPLAYER || grabbableType == GrabbableTypes.CharacterNPC;
        }
    }


    public Character CharacterRef
    {
        get
        {
            return characterRef;
        }
    }

    
    /***********************************************
    * UNITY METHODS
    * *********************************************/

    void Awake()
    {
        // Cached in Awake so CharacterRef is ready before other scripts' Start; it stays null on
        // objects without a Character.
        characterRef = this.gameObject.GetComponent<Character>();

    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

/*
 * When its assigned owner finishes death blinking, clears the owner and hands this hair back to
 * HairManager.
 */
using UnityEngine;

public class HairReleaser : MonoBehaviour {

    public GameObject owner;


    protected void DeadCharacterFinishedBlinking(GameObject deadCharacter) {
        if (deadCharacter == owner) {
            owner = null;
            // the model is free
            HairManager.Instance.SendMessage("OnHairReleased", this.gameObject);
        }
    }
}

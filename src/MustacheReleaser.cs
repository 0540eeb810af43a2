/*
 * When its assigned owner finishes death blinking, clears the owner and hands this mustache back
 * to MustacheManager.
 */
using UnityEngine;

public class MustacheReleaser : MonoBehaviour {

    public GameObject owner;


    protected void DeadCharacterFinishedBlinking(GameObject deadCharacter) {
        if (deadCharacter == owner) {
            owner = null;
            // the model is free
            MustacheManager.Instance.SendMessage("OnMustacheReleased", this.gameObject);
        }
    }
}

/*
 * Attaches an unused player hat from HatManager to the character's hat anchor bone at a fixed
 * local pose, both on Start and on RespawnPlayer. When the player dies, it broadcasts FlyAway with
 * the hit direction.
 */
using UnityEngine;

[AddComponentMenu("SaloonBrawl_2/Player/PlayerHatManager")]
public class PlayerHatManager : MonoBehaviour
{
    private void Start() { PutHatOn(); }

    protected void RespawnPlayer()	{ PutHatOn(); } 

    protected void PutHatOn()
    {
		  GameObject hat = HatManager.Instance.GetUnusedHat(Character.CharacterClasses.Player);

		  // With no unused hat available, the player simply stays bareheaded.
		  if(hat!= null)
		  {
			   Debug.Log("puttin hat player");
				
				hat.transform.parent = gameObject.GetComponent<Character>().hatAnchorBoneTr;
				hat.transform.localPosition = new Vector3(-0.4562083f,-0.1435015f,0.09071424f);				
			    hat.transform.localRotation = Quaternion.Euler(new Vector3(5.705422f,272.0729f,169.1161f));
			    hat.transform.localScale = new Vector3(1,1,1);
			    hat.SetActiveRecursively(true);
		  }	
    }

    protected void OnPlayerDead(MovelistManager.HitData hitData)
    {
        gameObject.BroadcastMessage("FlyAway", hitData.hitDirection, SendMessageOptions.DontRequireReceiver);
    }

}

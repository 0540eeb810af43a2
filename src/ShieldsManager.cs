using UnityEngine;

public class ShieldsManager : MonoBehaviour
{	
	
	/// <summary>
	/// Attached shields are reparented away, so only free ones remain as children. The last
	/// matching child is used.
	/// </summary>
	private void OnAttachShieldToNPC(Character who)
	{
		// Let the sub-shield handle attaching itself if it's available
		for (int i=transform.childCount-1;i>=0;--i)
		{
			Transform shieldTr = transform.GetChild(i);
			if (shieldTr.name.Contains("Shield"))
			{
				shieldTr.SendMessage("OnAttachShield", who);
				return;
			}
		}

		// The character may have no handler for this.
		who.SendMessage("NoShieldAvailable", SendMessageOptions.DontRequireReceiver);
	}
	
	
	// Use this for initialization
	private void Awake () 
	{
	}
	
	// Use this for initialization
	private void Start () 
	{
	}
	
	// Update is called once per frame
	private void Update () 
	{
	}
}
